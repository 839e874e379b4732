using System;
using System.IO;
using System.Security.Cryptography;
using custom_exception;

namespace secure
{
	/// <summary>
	/// Owns one TripleDES provider shared by every call, so callers pass only key and IV; each call
	/// sets Key and IV on that provider.
	/// </summary>
	public class CEncodeDecode : ISecure
	{
		#region PRIVATE MEMBERS

		private CEncode encode;
		private CDecode decode;

		private TripleDESCryptoServiceProvider cryptoService;

		#endregion

		#region PUBLIC MEMBERS

		/// <summary> 
		/// initializes member fields
		/// </summary>     
		public CEncodeDecode( )
		{
			try
			{
				encode = new CEncode( );
				decode = new CDecode( );

				// Created with the provider's defaults for mode and padding; the encode and decode
				// helpers both use this instance.
				cryptoService = new TripleDESCryptoServiceProvider( );
			}
			catch
			{
				// Any construction failure surfaces as error 2385.
				CCustomException cex = new CCustomException( 2385u, CSecureConstants.SECURE, this.GetType( ).ToString( ) + CSecureConstants.COMMA_SPACE + "CEncodeDecode", Environment.StackTrace.ToString( ) );
				throw cex;
			}

		} // CEncodeDecode constructor

		/// <summary>
		/// encrypts the file( path to a file on the disk )
		/// </summary>
		public void EncryptFile( string filePath, 
			string outputFileName, 
			Byte[] key,
			Byte[] IV )
		{
			// All encrypt overloads forward to CEncode with the shared provider; argument checks
			// and error codes come from there.
			encode.EncryptFile( filePath, outputFileName, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// encrypts the file( path to a file on the disk ) into a memory stream
		/// </summary>
		public void EncryptFile( string filePath, 
			ref MemoryStream memoryStream,
			Byte[] key,
			Byte[] IV )
		{
			encode.EncryptFile( filePath, ref memoryStream, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// encrypts a memory stream into a file on the disk
		/// </summary>
		public void EncryptFile( MemoryStream memoryStream, 
			string outputFileName, 
			Byte[] key,
			Byte[] IV )
		{
			encode.EncryptFile( memoryStream, outputFileName, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// encrypts a memory stream into another memory stream
		/// </summary>
		public void EncryptFile( MemoryStream memoryStreamIn, 
			ref MemoryStream memoryStreamOut,
			Byte[] key,
			Byte[] IV )
		{
			encode.EncryptFile( memoryStreamIn, ref memoryStreamOut, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// encrypts a byte buffer into another byte buffer
		/// </summary>
		public void EncryptFile( byte[] bufferIn, 
			ref byte[] bufferOut,
			Byte[] key,
			Byte[] IV )
		{
			encode.EncryptFile( bufferIn, ref bufferOut, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// encrypts the file( path to a file on the disk ) into a string
		/// </summary>
		public void EncryptFile( string filePath, 
			ref string buffer,
			Byte[] key,
			Byte[] IV )
		{
			encode.EncryptFile( filePath, ref buffer, cryptoService, key, IV );
		} // EncryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( string filePath, 
			string outputFileName, 
			Byte[] key,
			Byte[] IV )
		{
			// All decrypt overloads forward to CDecode with the same shared provider, so data
			// encrypted here must be decrypted with the same key and IV.
			decode.DecryptFile( filePath, outputFileName, cryptoService, key, IV );
		} // DecryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( string filePath, 
			ref MemoryStream memoryStream,
			Byte[] key,
			Byte[] IV )
		{
			decode.DecryptFile( filePath, ref memoryStream, cryptoService, key, IV );
		} // DecryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( MemoryStream memoryStream, 
			string fileName, 
			Byte[] key,
			Byte[] IV )
		{
			decode.DecryptFile( memoryStream, fileName, cryptoService, key, IV );
		} // DecryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( MemoryStream memoryStreamIn, 
			ref MemoryStream memoryStreamOut,
			Byte[] key,
			Byte[] IV )
		{
			decode.DecryptFile( memoryStreamIn, ref memoryStreamOut, cryptoService, key, IV );
		} // DecryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( byte[] bufferIn, 
			ref byte[] bufferOut,
			Byte[] key,
			Byte[] IV )
		{
			decode.DecryptFile( bufferIn, ref bufferOut, cryptoService, key, IV );
		} // DecryptFile

		/// <summary>
		/// decrypts the file
		/// </summary>
		public void DecryptFile( string filePath, 
			ref string buffer,
			Byte[] key,
			Byte[] IV )
		{
			decode.DecryptFile( filePath, ref buffer, cryptoService, key, IV );
		} // DecryptFile
	 
		#endregion
	}
}
