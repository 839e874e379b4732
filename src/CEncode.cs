/*
 * Encrypts data with Triple DES, taking a file, memory stream or byte array as input and writing
 * to a file, memory stream, byte array or Base64 string. Each overload validates its arguments,
 * sets the given key and IV on the provider, pumps the input through a write-mode CryptoStream in
 * READ_SIZE chunks, then calls FlushFinalBlock to emit the padded last block. Every overload
 * except file-to-file first builds a copy of the input with the three UTF-8 byte-order-mark bytes
 * in front, so the ciphertext covers BOM plus payload. The chunk buffer, counters and stream
 * fields are instance fields reused by every call and reset at its start. Validation failures
 * raise CCustomException with an error ID; other exceptions get an ID prefixed to Source and go to
 * CCustomException.Rethrow.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using custom_exception;

namespace secure
{
	public class CEncode
	{
		#region PRIVATE MEMBERS

		/// <summary>
		/// Streams of the current call, kept as fields so the catch blocks can still reach and
		/// close them.
		/// </summary>
		private FileStream fileIn;
		private FileStream fileOut;

		private MemoryStream bufferIn;
		private MemoryStream bufferOut;

		private CryptoStream cryptoStream;
		/// <summary>
		/// Input copy with the UTF-8 BOM prepended, rebuilt by each overload that adds one.
		/// </summary>
		private byte[] byteIn;

		/// <summary>
		/// Chunk buffer of READ_SIZE bytes, allocated once here and reused by every loop in every
		/// call.
		/// </summary>
		private Byte[] bIn;
		/// <summary>
		/// Bytes pushed into the CryptoStream so far; each loop stops once this reaches its target
		/// count.
		/// </summary>
		private long rdlen;
		/// <summary>
		/// Loop target in most overloads: the input length, plus UTF8_BOM_SIZE where a BOM is
		/// prepended.
		/// </summary>
		private long totalLen;
		/// <summary>
		/// Bytes returned by the latest Read, used as the count for the matching
		/// CryptoStream.Write.
		/// </summary>
		private int length;

		#endregion

		#region PUBLIC MEMBERS   
		/// <summary> 
		/// initializes member fields
		/// </summary>     
		public CEncode( )
		{
			try
			{
				bIn = new Byte[ CSecureConstants.READ_SIZE ];
				rdlen = CSecureConstants.ZERO;
			}
			catch
			{
				// Any allocation failure is replaced by a CCustomException carrying this class and
				// method name and the current stack trace; the original exception is not attached.
				CCustomException cex = new CCustomException( 2386u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "CEncode", Environment.StackTrace.ToString( ) );
				throw cex;
			}
		} // CEncode constructor

		/// <summary>
		/// encrypts the file( path to a file on the disk )
		/// </summary>
		public void EncryptFile( string filePath, 
			string outputFileName, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				// Bad arguments are rejected before any file is opened, so nothing is created or
				// truncated on invalid input.
				if( ( filePath == null ) || 
				    ( filePath == String.Empty ) ||
					( outputFileName == null ) ||
				    ( outputFileName == String.Empty ) ||
				    ( cryptoService == null ) || 
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				// GetFullPath resolves a relative path against the current directory first; a
				// missing input file gets its own error ID, separate from the argument error.
				if( File.Exists( Path.GetFullPath( filePath ) ) == false )
				{
					CCustomException cx = new CCustomException( 2392u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cx;
				}

				// Counters are fields, so leftovers from an earlier call must be cleared before
				// the loop.
				rdlen = length = 0;

				fileIn = new FileStream( filePath, 
					FileMode.Open, 
					FileAccess.Read );

				fileOut = new FileStream( outputFileName, 
					FileMode.OpenOrCreate, 
					FileAccess.Write );

				// OpenOrCreate keeps an existing file's bytes, so truncating here stops a shorter
				// ciphertext from leaving stale bytes at the end.
				fileOut.SetLength( 0 );

				totalLen = fileIn.Length;

				// CreateEncryptor uses the provider's Key and IV as they stand, so both must be
				// set first; the provider keeps these values after the call.
				cryptoService.Key = key;
				cryptoService.IV = IV;
				cryptoStream = new CryptoStream( fileOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 
				
				// Example: a 2500-byte file with READ_SIZE 1024 reads 1024, 1024 and 452 bytes,
				// taking rdlen to 1024, 2048 and 2500.
				while( rdlen < totalLen )
				{
					length = fileIn.Read( bIn, 
						CSecureConstants.ZERO, 
						CSecureConstants.READ_SIZE );

					cryptoStream.Write( bIn, 
						CSecureConstants.ZERO, 
						length );

					rdlen = rdlen + length;
				}

				// Pads and writes the last 8-byte block; with default padding 2500 plaintext bytes
				// become 2504. This must precede closing fileOut or the tail of the ciphertext
				// never reaches disk.
				cryptoStream.FlushFinalBlock();       
		
				fileIn.Close();
				fileOut.Close();
			}
			catch( CCustomException ce )
			{
				// Errors raised by this method pass through unchanged; only other exceptions are
				// tagged below.
				throw ce;
			}
			catch( Exception e )
			{
				// Both files are closed on failure so neither stays locked by this instance.
				if( fileIn != null )
				{
					fileIn.Close();
				}

				if( fileOut != null )
				{
					fileOut.Close();
				}

				// The ID and a pipe are prefixed to Source only when CheckErrorIDExsists returns
				// false, so an exception already tagged keeps its earlier ID.
				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile

		/// <summary>
		/// encrypts the file( path to a file on the disk ) into a memory stream
		/// </summary>
		public void EncryptFile( string filePath, 
			ref MemoryStream memoryStream, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				if( ( filePath == null ) || 
					( filePath == String.Empty ) || 
					( memoryStream == null ) || 
					( cryptoService == null ) || 
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				if( File.Exists( Path.GetFullPath( filePath ) ) == false )
				{
					CCustomException cx = new CCustomException( 2392u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cx;
				}

				rdlen = length = 0;

				fileIn = new FileStream( filePath, 
					FileMode.Open, 
					FileAccess.Read );

				// The caller's stream object is written to directly; the ref parameter is never
				// reassigned.
				bufferOut = memoryStream;

				// Example: a 100-byte file gives totalLen 103, three BOM bytes plus the file
				// contents.
				totalLen = fileIn.Length + CSecureConstants.UTF8_BOM_SIZE;

				bufferOut.SetLength( totalLen );

				cryptoService.Key = key;
				cryptoService.IV = IV;

				Byte[] buffer = new Byte[ totalLen ];
				// The whole file is read in one call; Convert.ToInt32 throws OverflowException for
				// a length above Int32.MaxValue, which the general catch tags.
				fileIn.Read( buffer, 
					CSecureConstants.ZERO, 
					Convert.ToInt32( fileIn.Length ) );

				byteIn = new Byte[ totalLen ];
				// BOM bytes occupy indexes 0 to 2 and the file bytes are copied in starting at
				// UTF8_BOM_SIZE.
				byteIn[ CSecureConstants.ZERO ] = CSecureConstants.UTF8_BOM1;
				byteIn[ 1 ] = CSecureConstants.UTF8_BOM2;
				byteIn[ 2 ] = CSecureConstants.UTF8_BOM3;

				Array.Copy( buffer, 
					CSecureConstants.ZERO, 
					byteIn, 
					CSecureConstants.UTF8_BOM_SIZE, 
					fileIn.Length );

				// Wrapping the prepared bytes in a stream lets the same chunked loop as the file
				// overload feed the encryptor.
				bufferIn = new MemoryStream( byteIn );

				cryptoStream = new CryptoStream( bufferOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 

				while( rdlen < totalLen )
				{
					length = bufferIn.Read( bIn, CSecureConstants.ZERO, CSecureConstants.READ_SIZE );
					cryptoStream.Write( bIn, CSecureConstants.ZERO, length );

					rdlen = rdlen + length;
				}

				fileIn.Close();
				// Only the input file is closed; the caller's stream stays open so the ciphertext
				// can be read from it.
				cryptoStream.FlushFinalBlock();
			}
			catch( CCustomException ce )
			{
				throw ce;
			}
			catch( Exception e )
			{
				if( fileIn != null )
				{
					fileIn.Close();
				}

				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile


		/// <summary>
		/// encrypts a memory stream into a file on the disk
		/// </summary>
		public void EncryptFile( MemoryStream memoryStream, 
			string outputFileName, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				if( ( memoryStream == null ) ||
					( outputFileName == null ) ||
					( outputFileName == String.Empty ) ||
					( cryptoService == null ) ||
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				rdlen = length = 0;

				fileOut = new FileStream( outputFileName, 
					FileMode.OpenOrCreate, 
					FileAccess.Write );

				// Truncates an existing output file, as in the file-to-file overload.
				fileOut.SetLength( 0 );

				totalLen = memoryStream.Length + CSecureConstants.UTF8_BOM_SIZE;

				byteIn = new Byte[ totalLen ];
				byteIn[ CSecureConstants.ZERO ] = CSecureConstants.UTF8_BOM1;
				byteIn[ 1 ] = CSecureConstants.UTF8_BOM2;
				byteIn[ 2 ] = CSecureConstants.UTF8_BOM3;
				
				// ToArray copies the whole stream regardless of its Position, so all content is
				// encrypted even if the caller already read from it.
				Array.Copy( memoryStream.ToArray(), 
					CSecureConstants.ZERO, 
					byteIn, CSecureConstants.UTF8_BOM_SIZE, 
					memoryStream.Length );

				cryptoService.Key = key;
				cryptoService.IV = IV;

				bufferIn = new MemoryStream( byteIn );
				cryptoStream = new CryptoStream( fileOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 

				while( rdlen < totalLen )
				{
					length = bufferIn.Read( bIn, CSecureConstants.ZERO, CSecureConstants.READ_SIZE );
					cryptoStream.Write( bIn, CSecureConstants.ZERO, length );

					rdlen = rdlen + length;
				}

				cryptoStream.FlushFinalBlock();
				fileOut.Close();
			}
			catch( CCustomException ce )
			{
				throw ce;
			}
			catch( Exception e )
			{
				// Only fileOut is opened in this overload, so it is the only stream closed on
				// failure.
				if( fileOut != null )
				{
					fileOut.Close();
				}

				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile

		/// <summary>
		/// encrypts a memory stream into another memory stream
		/// </summary>
		public void EncryptFile( MemoryStream memoryStreamIn, 
			ref MemoryStream memoryStreamOut, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				if( ( memoryStreamIn == null ) ||
					( memoryStreamOut == null ) ||
					( cryptoService == null ) ||
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				rdlen = length = 0;

				bufferIn = memoryStreamIn;
				bufferOut = memoryStreamOut;

				// Here totalLen is the plaintext length without the BOM; the loop below is bounded
				// by byteIn.Length, which includes it.
				totalLen = bufferIn.Length;

				// Example: a 50-byte input sets the output length to 53 and sizes byteIn to 53
				// bytes.
				bufferOut.SetLength( totalLen + CSecureConstants.UTF8_BOM_SIZE );

				byteIn = new Byte[ bufferOut.Length ];
				byteIn[ CSecureConstants.ZERO ] = CSecureConstants.UTF8_BOM1;
				byteIn[ 1 ] = CSecureConstants.UTF8_BOM2;
				byteIn[ 2 ] = CSecureConstants.UTF8_BOM3;

				Array.Copy( bufferIn.ToArray(), 
					CSecureConstants.ZERO, 
					byteIn, 
					CSecureConstants.UTF8_BOM_SIZE, 
					bufferIn.Length );

				cryptoService.Key = key;
				cryptoService.IV = IV;
				// A local stream feeds the loop because the bufferIn field now holds the caller's
				// input stream.
				MemoryStream streamIn = new MemoryStream( byteIn );

				cryptoStream = new CryptoStream( bufferOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 

				while( rdlen < byteIn.Length )
				{
					length = streamIn.Read( bIn, CSecureConstants.ZERO, CSecureConstants.READ_SIZE );
					cryptoStream.Write( bIn, CSecureConstants.ZERO, length );

					rdlen = rdlen + length;
				}

				cryptoStream.FlushFinalBlock();	
			}
			catch( CCustomException ce )
			{
				throw ce;
			}
			catch( Exception e )
			{
				// No files are opened here, so the catch only tags and rethrows.
				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile

		/// <summary>
		/// encrypts a byte buffer into another byte buffer
		/// </summary>
		public void EncryptFile( byte[] bufferIn, 
			ref byte[] bufferOut, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				// bufferOut has to be non-null even though its contents are never read, only
				// replaced.
				if( ( bufferIn == null ) || 
					( bufferOut == null ) ||
					( cryptoService == null ) ||
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				rdlen = length = 0;
				totalLen = bufferIn.Length + CSecureConstants.UTF8_BOM_SIZE;

				cryptoService.Key = key;
				cryptoService.IV = IV;

				byteIn = new Byte[ totalLen ];
				byteIn[ CSecureConstants.ZERO ] = CSecureConstants.UTF8_BOM1;
				byteIn[ 1 ] = CSecureConstants.UTF8_BOM2;
				byteIn[ 2 ] = CSecureConstants.UTF8_BOM3;
				
				Array.Copy( bufferIn, 
					CSecureConstants.ZERO, 
					byteIn, 
					CSecureConstants.UTF8_BOM_SIZE, 
					bufferIn.Length );

				MemoryStream streamIn = new MemoryStream( byteIn );
				// Ciphertext collects in a temporary stream and reaches bufferOut only after
				// FlushFinalBlock, so a failure leaves the caller's array unchanged.
				MemoryStream tempBufferOut = new MemoryStream();

				tempBufferOut.SetLength( byteIn.Length );

				cryptoStream = new CryptoStream( tempBufferOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 

				while( rdlen < totalLen )
				{
					length = streamIn.Read( bIn, CSecureConstants.ZERO, CSecureConstants.READ_SIZE );
					cryptoStream.Write( bIn, 
						CSecureConstants.ZERO, 
						length );

					rdlen = rdlen + length;
				}

				cryptoStream.FlushFinalBlock();	
				bufferOut = tempBufferOut.ToArray();
			}
			catch( CCustomException ce )
			{
				throw ce;
			}
			catch( Exception e )
			{
				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile

		/// <summary>
		/// encrypts the file( path to a file on the disk ) into a string
		/// </summary>
		public void EncryptFile( string fileName, 
			ref string buffer, 
			TripleDESCryptoServiceProvider cryptoService,
			Byte[] key,
			Byte[] IV )
		{
			try
			{
				if( ( fileName == null ) || 
					( fileName == String.Empty ) ||
					( buffer == null ) ||
					( cryptoService == null ) ||
					( key == null ) ||
					( IV == null ) )
				{
					CCustomException cex = new CCustomException( 2388u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cex;
				}

				if( File.Exists( Path.GetFullPath( fileName ) ) == false )
				{
					CCustomException cx = new CCustomException( 2392u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "EncryptFile", Environment.StackTrace.ToString( ) );
					throw cx;
				}

				fileIn = new FileStream( fileName, 
					FileMode.Open, 
					FileAccess.Read );

				rdlen = length = 0;
				totalLen = fileIn.Length + CSecureConstants.UTF8_BOM_SIZE;

				cryptoService.Key = key;
				cryptoService.IV = IV;

				Byte[] fileBuffer = new Byte[ totalLen ];
				fileIn.Read( fileBuffer, 
					CSecureConstants.ZERO, 
					Convert.ToInt32( fileIn.Length ) );

				byteIn = new Byte[ totalLen ];
				byteIn[ CSecureConstants.ZERO ] = CSecureConstants.UTF8_BOM1;
				byteIn[ 1 ] = CSecureConstants.UTF8_BOM2;
				byteIn[ 2 ] = CSecureConstants.UTF8_BOM3;

				Array.Copy( fileBuffer, 
					CSecureConstants.ZERO, 
					byteIn, 
					CSecureConstants.UTF8_BOM_SIZE, 
					fileIn.Length );

				MemoryStream streamIn = new MemoryStream( byteIn );
				MemoryStream bOut = new MemoryStream();

				cryptoStream = new CryptoStream( bOut, 
					cryptoService.CreateEncryptor(), 
					CryptoStreamMode.Write ); 

				while( rdlen < totalLen )
				{
					length = streamIn.Read( bIn, CSecureConstants.ZERO, CSecureConstants.READ_SIZE );
					cryptoStream.Write( bIn, 
						CSecureConstants.ZERO, 
						length );

					rdlen = rdlen + length;
				}

				fileIn.Close();
				cryptoStream.FlushFinalBlock();
				bOut.Position = 0;
				// Returns the ciphertext as Base64; example: 103 plaintext bytes pad to 104 cipher
				// bytes, which encode to 140 characters.
				buffer = Convert.ToBase64String( bOut.ToArray( ) );
			}
			catch( CCustomException ce )
			{
				throw ce;
			}
			catch( Exception e )
			{
				if( fileIn != null )
				{
					fileIn.Close();
				}

				if( CCustomException.CheckErrorIDExsists( e ) == false )
				{
					e.Source = 2389u + CSecureConstants.PIPE + e.Source;
				}

				CCustomException.Rethrow( e );
			}
		} // EncryptFile

		#endregion
	}
}
