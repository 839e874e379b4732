/*
 * Declares encryption and decryption calls, each taking the key and IV bytes explicitly. Both
 * directions cover the same six parameter pairings: file and file, file and memory stream, memory
 * stream and file, stream and stream, byte array and byte array, file and string. Every method
 * returns void, and the ref parameters let implementations hand results back in the caller's
 * variable.
 */
using System;
using System.IO;

namespace secure
{
	public interface ISecure
	{
		void EncryptFile( string filePath, 
			string outputFileName, 
			Byte[] key,
			Byte[] IV );

		void EncryptFile( string filePath, 
			ref MemoryStream memoryStream,
			Byte[] key,
			Byte[] IV );

		void EncryptFile( MemoryStream memoryStream, 
			string fileName, 
			Byte[] key,
			Byte[] IV );

		void EncryptFile( MemoryStream memoryStreamIn, 
			ref MemoryStream memoryStreamOut,
			Byte[] key,
			Byte[] IV );

		void EncryptFile( byte[] bufferIn, 
			ref byte[] bufferOut,
			Byte[] key,
			Byte[] IV );

		void EncryptFile( string filePath, 
			ref string buffer,
			Byte[] key,
			Byte[] IV );

		void DecryptFile( string filePath, 
			ref string buffer,
			Byte[] key,
			Byte[] IV );

		void DecryptFile( string filePath, 
			string outputFileName, 
			Byte[] key,
			Byte[] IV );

		void DecryptFile( string filePath, 
			ref MemoryStream memoryStream,
			Byte[] key,
			Byte[] IV );

		void DecryptFile( MemoryStream memoryStream, 
			string fileName, 
			Byte[] key,
			Byte[] IV );

		void DecryptFile( MemoryStream memoryStreamIn, 
			ref MemoryStream memoryStreamOut,
			Byte[] key,
			Byte[] IV );

		void DecryptFile( byte[] bufferIn, 
			ref byte[] bufferOut,
			Byte[] key,
			Byte[] IV );
	}
}
