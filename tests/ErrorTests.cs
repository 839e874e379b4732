using System;
using System.IO;
using custom_exception;
using secure;
using Xunit;

namespace secure.tests
{
	public class ErrorTests
	{
		private static readonly Byte[] key = Convert.FromHexString( "0123456789ABCDEFFEDCBA987654321089ABCDEF01234567" );
		private static readonly Byte[] otherKey = Convert.FromHexString( "1032547698BADCFEEFCDAB896745230198BADCFE10325476" );
		private static readonly Byte[] IV = Convert.FromHexString( "1122334455667788" );

		private readonly ISecure secure = new CEncodeDecode( );

		private static string TempPath( )
		{
			return Path.Combine( Path.GetTempPath( ), Guid.NewGuid( ).ToString( ) );
		}

		[Fact]
		public void NullOrEmptyArgumentThrows2388( )
		{
			byte[] bufferOut = new byte[ 0 ];
			CCustomException nullKey = Assert.Throws<CCustomException>( ( ) => secure.EncryptFile( new byte[] { 1 }, ref bufferOut, null, IV ) );
			CCustomException emptyPath = Assert.Throws<CCustomException>( ( ) => secure.DecryptFile( String.Empty, TempPath( ), key, IV ) );

			Assert.Equal( "2388|Secure", nullKey.Source );
			Assert.Equal( "2388|Secure", emptyPath.Source );
		}

		[Fact]
		public void MissingInputFileThrows2392( )
		{
			CCustomException e = Assert.Throws<CCustomException>( ( ) => secure.DecryptFile( TempPath( ), TempPath( ), key, IV ) );

			Assert.Equal( "2392|Secure", e.Source );
			Assert.Equal( "secure.CDecode, DecryptFile", e.Message );
		}

		[Fact]
		public void DecryptingWithAnotherKeyTags2390( )
		{
			byte[] cipher = new byte[ 0 ];
			byte[] plain = new byte[ 0 ];
			secure.EncryptFile( new byte[] { 104, 101, 108, 108, 111 }, ref cipher, key, IV );

			Exception e = Assert.ThrowsAny<Exception>( ( ) => secure.DecryptFile( cipher, ref plain, otherKey, IV ) );

			Assert.StartsWith( "2390|", e.Source );
		}

		[Fact]
		public void EncryptingWithAKeyOfTheWrongSizeTags2389( )
		{
			byte[] cipher = new byte[ 0 ];

			Exception e = Assert.ThrowsAny<Exception>( ( ) => secure.EncryptFile( new byte[] { 1 }, ref cipher, new byte[ 5 ], IV ) );

			Assert.StartsWith( "2389|", e.Source );
		}
	}
}
