/*
 * xUnit tests that call each ISecure overload through CEncodeDecode with one fixed key and IV. One
 * group checks the error id that each failure puts at the start of Source. The other groups
 * encrypt and decrypt across files, streams, byte arrays and strings and compare the result with
 * the input. Each test gets its own temporary folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using custom_exception;
using secure;
using Xunit;

namespace secure.tests
{
	/// <summary>
	/// tries each ISecure call through CEncodeDecode, as a caller of the library would
	/// </summary>
	public class SecureTests : IDisposable
	{
		/// <summary>
		/// 48 hex digits give a 24-byte key.
		/// </summary>
		private static readonly Byte[] key = Convert.FromHexString( "0123456789ABCDEFFEDCBA987654321089ABCDEF01234567" );
		/// <summary>
		/// Has the same length as key but different bytes, so decrypting with it fails on the key
		/// alone.
		/// </summary>
		private static readonly Byte[] otherKey = Convert.FromHexString( "1032547698BADCFEEFCDAB896745230198BADCFE10325476" );
		/// <summary>
		/// 16 hex digits give an 8-byte IV.
		/// </summary>
		private static readonly Byte[] IV = Convert.FromHexString( "1122334455667788" );

		/// <summary>
		/// 11 bytes: 3 past a multiple of 8
		/// </summary>
		private static readonly Byte[] plain = Encoding.UTF8.GetBytes( "hello world" );

		private readonly ISecure secure = new CEncodeDecode( );
		/// <summary>
		/// xUnit builds a new instance for every test, so each test writes into a fresh folder.
		/// </summary>
		private readonly string folder = Directory.CreateTempSubdirectory( ).FullName;

		public void Dispose( )
		{
			// The delete is recursive, so it also removes every file the test wrote.
			Directory.Delete( folder, true );
		}

		/// <summary>
		/// a path in the test's own folder; the file does not exist until written
		/// </summary>
		private string PathOf( string name, Byte[] content = null )
		{
			string path = Path.Combine( folder, name );
			// With no content, only the path is returned, so an output file can be named before it
			// is written.
			if( content != null )
			{
				File.WriteAllBytes( path, content );
			}
			return path;
		}

		#region ERRORS

		[Fact]
		public void NullOrEmptyArgumentThrows2388( )
		{
			byte[] bufferOut = new byte[ 0 ];
			// Source follows the errorID|module format set by the CCustomException constructor.
			CCustomException nullKey = Assert.Throws<CCustomException>( ( ) => secure.EncryptFile( plain, ref bufferOut, null, IV ) );
			CCustomException emptyPath = Assert.Throws<CCustomException>( ( ) => secure.DecryptFile( String.Empty, PathOf( "out" ), key, IV ) );

			Assert.Equal( "2388|Secure", nullKey.Source );
			Assert.Equal( "2388|Secure", emptyPath.Source );
		}

		[Fact]
		public void MissingInputFileThrows2392( )
		{
			CCustomException e = Assert.Throws<CCustomException>( ( ) => secure.DecryptFile( PathOf( "missing" ), PathOf( "out" ), key, IV ) );

			Assert.Equal( "2392|Secure", e.Source );
			// The message is the location string that the constructor passes to the base
			// Exception.
			Assert.Equal( "secure.CDecode, DecryptFile", e.Message );
		}

		[Fact]
		public void DecryptingWithAnotherKeyTags2390( )
		{
			byte[] cipher = new byte[ 0 ];
			byte[] result = new byte[ 0 ];
			secure.EncryptFile( plain, ref cipher, key, IV );

			// ThrowsAny accepts any exception type, so only the id prefix of Source is checked.
			Exception e = Assert.ThrowsAny<Exception>( ( ) => secure.DecryptFile( cipher, ref result, otherKey, IV ) );

			Assert.StartsWith( "2390|", e.Source );
		}

		[Fact]
		public void EncryptingWithAKeyOfTheWrongSizeTags2389( )
		{
			byte[] cipher = new byte[ 0 ];

			// A 5-byte key is shorter than the 24 bytes used everywhere else.
			Exception e = Assert.ThrowsAny<Exception>( ( ) => secure.EncryptFile( plain, ref cipher, new byte[ 5 ], IV ) );

			Assert.StartsWith( "2389|", e.Source );
		}

		[Fact]
		public void DecryptedTextStartingWith0xEFAndNoBOMThrows2391( )
		{
			// 0xEF is the first byte of the UTF-8 BOM (EF BB BF), but 0x41 0x42 do not complete
			// it.
			secure.EncryptFile( PathOf( "plain", new byte[] { 0xEF, 0x41, 0x42 } ), PathOf( "cipher" ), key, IV );

			CCustomException e = Assert.Throws<CCustomException>( ( ) => secure.DecryptFile( PathOf( "cipher" ), PathOf( "out" ), key, IV ) );

			Assert.Equal( "2391|Secure", e.Source );
		}

		#endregion

		#region ROUND TRIPS

		[Fact]
		public void FileToFileAndBack( )
		{
			secure.EncryptFile( PathOf( "plain", plain ), PathOf( "cipher" ), key, IV );
			secure.DecryptFile( PathOf( "cipher" ), PathOf( "out" ), key, IV );
			// A zero-length file has to come back as a zero-length file.
			secure.EncryptFile( PathOf( "empty", new byte[ 0 ] ), PathOf( "emptyCipher" ), key, IV );
			secure.DecryptFile( PathOf( "emptyCipher" ), PathOf( "emptyOut" ), key, IV );

			Assert.Equal( plain, File.ReadAllBytes( PathOf( "out" ) ) );
			Assert.Empty( File.ReadAllBytes( PathOf( "emptyOut" ) ) );
		}

		/// <summary>
		/// the cipher stream is left at its end, where the encryption put it
		/// </summary>
		[Fact( Timeout = 10000 )]
		public async Task FileToStreamThenStreamToFile( )
		{
			MemoryStream cipher = new MemoryStream( );
			secure.EncryptFile( PathOf( "plain", plain ), ref cipher, key, IV );
			// The test is async so that its 10000 ms timeout applies, which makes it fail instead
			// of hang if decryption blocks. Decryption reads a stream whose position is still at
			// its end.
			await Task.Run( ( ) => secure.DecryptFile( cipher, PathOf( "out" ), key, IV ) );

			Assert.Equal( plain, File.ReadAllBytes( PathOf( "out" ) ) );
		}

		[Fact]
		public void StreamToFileThenFileToStream( )
		{
			MemoryStream result = new MemoryStream( );
			secure.EncryptFile( new MemoryStream( plain ), PathOf( "cipher" ), key, IV );
			secure.DecryptFile( PathOf( "cipher" ), ref result, key, IV );

			Assert.Equal( plain, result.ToArray( ) );
		}

		[Fact( Timeout = 10000 )]
		public async Task StreamToStreamAndBack( )
		{
			MemoryStream cipher = new MemoryStream( );
			MemoryStream result = new MemoryStream( );
			secure.EncryptFile( new MemoryStream( plain ), ref cipher, key, IV );
			// This test has the same timeout and the same end-positioned cipher stream as the
			// file-to-stream test.
			await Task.Run( ( ) => secure.DecryptFile( cipher, ref result, key, IV ) );

			Assert.Equal( plain, result.ToArray( ) );
		}

		[Fact]
		public void BytesToBytesAndBack( )
		{
			byte[] cipher = new byte[ 0 ];
			byte[] result = new byte[ 0 ];
			secure.EncryptFile( plain, ref cipher, key, IV );
			secure.DecryptFile( cipher, ref result, key, IV );

			Assert.Equal( plain, result );
		}

		#endregion

		#region STRINGS

		[Theory]
		[InlineData( "utf-8" )]
		[InlineData( "utf-16" )]
		[InlineData( "utf-16BE" )]
		public void DecryptsAFileToTheTextOfItsBOM( string encodingName )
		{
			// In .NET, "utf-16" is little-endian. File.WriteAllText writes the encoding's BOM
			// first, so every case gives a different byte order mark.
			Encoding encoding = Encoding.GetEncoding( encodingName );
			// The accented letters make the encodings differ, so decoding with the wrong encoding
			// would not give back the same text.
			string text = "héllo wörld";
			string buffer = String.Empty;

			File.WriteAllText( PathOf( "plain" ), text, encoding );
			secure.EncryptFile( PathOf( "plain" ), PathOf( "cipher" ), key, IV );
			secure.DecryptFile( PathOf( "cipher" ), ref buffer, key, IV );

			Assert.Equal( text, buffer );
		}

		[Fact]
		public void EncryptsAFileToABase64StringThatDecryptsBack( )
		{
			string buffer = String.Empty;
			byte[] result = new byte[ 0 ];
			secure.EncryptFile( PathOf( "plain", plain ), ref buffer, key, IV );
			// The string output is Base64 of the cipher bytes, so decoding it gives back input for
			// the byte-array overload.
			secure.DecryptFile( Convert.FromBase64String( buffer ), ref result, key, IV );

			Assert.Equal( plain, result );
		}

		#endregion
	}
}
