using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using Common = custom_exception.CCustomException;

namespace secure
{
	/**
	*The CDecode class contains methods to aid in the decrypting of files.  This class needs to be paired with the CEncode class.
	*/
	public class CDecode
	{
	#region Private Attributes
		/// <summary>
		/// All working state lives in instance fields and is reset at the start of each call, so
		/// one instance must not run two DecryptFile calls at the same time.
		/// </summary>
		private FileStream fileIn;	// 원본 파일
		private FileStream fileOut;	// 사본 파일
		
		private MemoryStream bufferIn;
		private MemoryStream bufferOut;
		private CryptoStream cryptoStream;
		/// <summary>
		/// 파일 읽기 입력  변수
		/// </summary>
		private byte[] byteIn;
		private byte[] byteOut;
		private byte[] bIn;
		/// <summary>
		/// rdlen counts bytes fed to the decryptor, and totalLength is the input length it must
		/// reach.
		/// </summary>
		private long rdlen;
		private long totalLength;
		private int length;
	#endregion

	#region Public Constructor
		/**
		*Default constructor - Initializes all member variables.  
		*/
		public CDecode()
		{
			// Any failure while allocating the read buffer is reported as code 2387 instead of the
			// raw exception.
			try
			{
				// 읽기 버퍼 초기화
				bIn = new byte[CSecureConstants.READ_SIZE];
				rdlen=0;
			}
			catch
			{
				// 2387 : Constructor Fail
				Common s_common_exception = new Common(2387,"Secure",
					this.GetType().ToString()+", CDecode",System.Environment.StackTrace.ToString());
				throw s_common_exception;
			}
		}
	#endregion

	#region Public Methods
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts a file and outputs the result into the provided output file.  The Crypto Service Provider needs to 
		* be the same one that encrypted the file, and must not have been modified in any way without calling the Clear()
		* method.
		*There are five parameters:<br>
		*@param filePath		- The location of the file you wish to decrypt.<br>
		*@param outputFileName	- The location where you wish to place the decrypted file.<br>
		*@param cryptoService	- TripleDESCryptoServiceProvider.  The THE ONE THAT ENCRYPED IT <br>
		*@param key		- The key to initialize the CryptoServiceObject.<br>
		*@param IV			- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(string filePath, string outputFileName, TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			try
			{
				// An empty path gets the same 2388 code as a null one.
				if(filePath == null||filePath == String.Empty||
					 outputFileName == null||outputFileName == String.Empty||
					 cryptoService == null||key == null||IV == null)
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}
				// Checking first turns a missing input into code 2392; otherwise FileStream would
				// throw and the general handler would tag it 2390.
				if(!File.Exists(Path.GetFullPath(filePath)))
				{
					// 2392 : file is not exist
					Common c_exception = new Common(2392,"Secure",	
						this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
					throw c_exception;
				}
				
 
				rdlen = 0;length=0;
				fileIn = new FileStream(filePath,FileMode.Open,FileAccess.Read);
				// OpenOrCreate keeps an existing file's bytes. The SetLength(0) below stops a
				// longer old file from leaving its tail behind.
				fileOut = new FileStream(outputFileName,FileMode.OpenOrCreate,FileAccess.Write);
				bufferOut = new MemoryStream();

				// The output is truncated before decryption starts, so a failed decrypt leaves an
				// empty file.
				fileOut.SetLength(0);
				totalLength = fileIn.Length;

				//Set the crypto key and IV.
				cryptoService.Key = key;
				// Setting Key and IV changes the caller's provider, and the values stay set after
				// the call. A key of the wrong size, or one TripleDES rejects as weak, throws
				// CryptographicException here, reported as 2390.
				cryptoService.IV  = IV;
				
				// CreateDecryptor takes the Key and IV current at this moment, so they must be
				// assigned first.
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				// Input goes through in READ_SIZE chunks. For example, a file of 2.5 × READ_SIZE
				// bytes takes three reads: two full and one half.
				while(rdlen < totalLength)
				{
					bIn.Initialize();
					length = fileIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					// Only the first length bytes are passed on, so bytes left in bIn from an
					// earlier read never reach the decryptor.
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				// Processes the last block and removes padding. Ciphertext that is not a whole
				// number of 8-byte TripleDES blocks, or that was made with another key or IV,
				// usually throws CryptographicException here and is reported as 2390.
				cryptoStream.FlushFinalBlock();
	
				fileIn.Close();

				// ToArray copies the whole plaintext, so at this point it is held twice in memory.
				byteIn = bufferOut.ToArray();

				// An empty result is switched on 0 so byteIn[0] is never read. The first byte
				// decides whether a byte order mark is stripped.
				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						// A result starting with UTF8_BOM1 must carry the full mark; a partial
						// match is rejected with 2391 rather than passed through. A one- or
						// two-byte result starting with that byte throws IndexOutOfRangeException
						// instead and is reported as 2390.
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							// The mark is dropped from the output. For example, with a
							// UTF8_BOM_SIZE of 3, 100 decrypted bytes leave 97 to write.
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						// UTF-16 gets the same rule: only the full two-byte mark is stripped, and
						// a matching first byte with any other second byte is rejected with the
						// same 2391 code used for UTF-8.
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						// Content with no recognised mark is copied through unchanged.
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						fileOut.Write(byteOut, 0, byteOut.Length);
						break;
				}
				fileOut.Close();
			}
			catch(Common c_exception)
			{
				if(fileOut!=null)
				{
					fileOut.Close();
				}
				// Custom exceptions pass through without the 2390 tag and keep their own code.
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				if(fileIn!=null)
				{
					fileIn.Close();
				}
				if(fileOut!=null)
				{
					fileOut.Close();
				}
				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				// 2390 was put in front of Source only when no error ID was there already, so a
				// code set deeper down is kept.
				Common.Rethrow( p_exception);
			}
		}
		#endregion		
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts a file and creates an in memory object containing the results.  The Crypto Service Provider needs to 
		*be the same one that encrypted the file, and must not have been modified in any way without calling the Clear()
		*method.
		*There are five parameters:<br>
		*@param filePath		- The file location of the encrypted file.<br>
		*@param memoryStream	- The returned decrypted memory stream.<br>
		*@param cryptoService	- TripleDESCryptoServiceProvider.  The THE ONE THAT ENCRYPED IT.<br>
		*@param key			- The key to initialize the CryptoServiceObject.<br>
		*@param IV			- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(string filePath, ref MemoryStream memoryStream, TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			// Same steps as the file-to-file overload, but the plaintext comes back through
			// memoryStream. That stream is replaced, not written to, so whatever the caller passed
			// in is never read and may be null.
			try
			{
				if(filePath == null||filePath == String.Empty||
					 cryptoService == null||key == null||IV == null)
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}
				if(!File.Exists(Path.GetFullPath(filePath)))
				{
					// 2392 : file is not exist
					Common c_exception = new Common(2392,"Secure",	
						this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
					throw c_exception;
				}

				rdlen = 0;length=0;
				fileIn = new FileStream(filePath,FileMode.Open,FileAccess.Read);
				bufferOut = new MemoryStream();

				totalLength = fileIn.Length;


				//Set the crypto key and IV.
				cryptoService.Key = key;
				cryptoService.IV  = IV;
				
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				while(rdlen < totalLength)
				{
					length = fileIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				cryptoStream.FlushFinalBlock();
	
				byteIn = bufferOut.ToArray();

				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
							// The new stream wraps byteOut at position 0, ready to read. A
							// MemoryStream built over an array this way cannot grow.
							memoryStream = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							memoryStream = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							memoryStream = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						memoryStream = new MemoryStream(byteOut);
						break;
				}
				fileIn.Close();
			}
			catch(Common c_exception)
			{
				if(fileIn!=null)
				{
					fileIn.Close();
				}
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				if(fileIn!=null)
				{
					fileIn.Close();
				}
				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				Common.Rethrow( p_exception);
			}
		}
		#endregion
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts an in memory memory stream object and writes the result to a file.  The Crypto Service Provider needs to 
		*be the same one that encrypted the file, and must not have been modified in any way without calling the Clear()
		*method.
		*There are five parameters:<br>
		*@param memoryStream	- The memory stream to be decrypted.<br>
		*@param outputFileName	- The file location to place the decrypted file.<br>
		*@param cryptoService	- TripleDesCryptoServiceProvider.  The THE ONE THAT ENCRYPTED IT.<br>
		*@param key			- The key to initialize the CryptoServiceObject.<br>
		*@param IV			- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(MemoryStream memoryStream, string outputFileName, TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			// Decrypts all of memoryStream whatever its current Position, and leaves that stream
			// positioned at its end.
			try
			{
				if(memoryStream == null||outputFileName == null||outputFileName == String.Empty||
					 cryptoService == null||key == null||IV == null)
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}

				rdlen = 0;length=0;
				bufferIn = memoryStream;
				// Rewinding means data the caller had already read past is still decrypted.
				bufferIn.Position = 0;
				bufferOut = new MemoryStream();

				fileOut = new FileStream(outputFileName,FileMode.OpenOrCreate, FileAccess.Write);
				fileOut.SetLength(0);
				totalLength = bufferIn.Length;

				//Set the crypto key and IV.
				cryptoService.Key = key;
				cryptoService.IV  = IV;
		
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				while(rdlen < totalLength)
				{
					length = bufferIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				cryptoStream.FlushFinalBlock();
	
				byteIn = bufferOut.ToArray();
				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							fileOut.Write(byteOut, 0, byteOut.Length);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						fileOut.Write(byteOut, 0, byteOut.Length);
						break;
				}

				fileOut.Close();
			}
			catch(Common c_exception)
			{
				if(fileOut!=null)
				{
					fileOut.Close();
				}
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				if(fileOut!=null)
				{
					fileOut.Close();
				}
				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				Common.Rethrow( p_exception);
			}
		}
		#endregion 
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts an in memory stream object and returns the decrypted information in a memory stream object.  The Crypto 
		*Service Provider needs to be the same one that encrypted the file, and must not have been modified in any way 
		*without calling the Clear() method.<br>
		*There are five parameters:<br>
		*@param memoryStreamIn		- The memory stream to be decrypted.<br>
		*@param memoryStreamOut		- The return memory stream object.<br>
		*@param cryptoService		- TripleDesCryptoServiceProvider.  The THE ONE THAT ENCRYPTED IT.<br>
		*@param key				- The key to initialize the CryptoServiceObject.<br>
		*@param IV				- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(MemoryStream memoryStreamIn, ref MemoryStream memoryStreamOut,  TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			// memoryStreamOut must be non-null because it is first used as the decryption target.
			// On return the ref points at a new stream holding the plaintext without its mark,
			// while the stream the caller passed in still holds the plaintext with the mark.
			try
			{
				if(memoryStreamIn == null||memoryStreamOut == null||
					 cryptoService == null||key == null||IV == null)
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}

				rdlen = 0;
				length=0;
				bufferIn = memoryStreamIn;
				bufferIn.Position = 0;
				bufferOut = memoryStreamOut;
				totalLength = bufferIn.Length;

				//Set the crypto key and IV.
				cryptoService.Key = key;
				cryptoService.IV  = IV;
				// Clearing first keeps bytes from earlier use of the stream out of the result.
				bufferOut.SetLength(0);
				// cryptoStream is left open here: closing a CryptoStream also closes the stream it
				// writes to, which is the caller's memoryStreamOut.
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				while(rdlen < totalLength)
				{
					length = bufferIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				cryptoStream.FlushFinalBlock();
	
				byteIn = bufferOut.ToArray();
				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
							memoryStreamOut = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							memoryStreamOut = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							memoryStreamOut = new MemoryStream(byteOut);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						memoryStreamOut = new MemoryStream(byteOut);
						break;
				}
			}
			catch(Common c_exception)
			{
				// Nothing to close here, because this overload opens no files.
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				Common.Rethrow( p_exception);
			}
		}
		#endregion
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts a input byte array to a returned byte array.  The Crypto Service Provider needs to be the same one that encrypted
		*the file, and must not have been modified in any way without calling the Clear()	method<br>
		*There are five parameters.<br>
		*@param byteIn			- The byte array to be decrypted<br>
		*@param byteOut			- The return decrypted byte array.<br>
		*@param cryptoService	- TripleDESCryptoServiceProvider.  The THE ONE THAT ENCRYPTED IT.<br>
		*@param key				- The key to initialize the CryptoServiceObject.<br>
		*@param IV				- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(byte[] byteIn, ref byte[] byteOut,  TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			// The parameters byteIn and byteOut hide the fields of the same names, so the
			// assignments below change the caller's byteOut and this call's own copy of the byteIn
			// reference; the caller's input array is not replaced.
			try
			{
				// byteOut may be null on entry; every successful path assigns it.
				if(byteIn == null||cryptoService == null||key == null||IV == null)
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}

				rdlen = 0;length=0;
				totalLength = byteIn.Length;

				//Set the crypto key and IV.
				cryptoService.Key = key;
				cryptoService.IV  = IV;
				
				bufferIn = new MemoryStream(byteIn);
				bufferOut = new MemoryStream();
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				while(rdlen < totalLength)
				{
					length = bufferIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				cryptoStream.FlushFinalBlock();
				byteIn = bufferOut.ToArray();
				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						break;
				}
			}
			catch(Common c_exception)
			{
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				Common.Rethrow( p_exception);
			}
		}
		#endregion
		#region Public DecryptFile
		#region Comment
		/**
		*Decrypts  file and returns the decrypted information in a string.  The Crypto 
		*Service Provider needs to be the same one that encrypted the file, and must not have been modified in any way 
		*without calling the Clear() method.<br>
		*There are five parameters:<br>
		*@param filename		- File location of the decrypting data file.<br>
		*@param buffer			- The return parameter.<br>
		*@param cryptoService	- TripleDesCryptoServiceProvider.  THE ONE THAT ENCRYPTED IT.<br>
		*@param key				- The key to initialize the CryptoServiceObject.<br>
		*@param IV				- The IV to initialize the CryptoServiceObject.
		*/
		#endregion
		public void DecryptFile(string filename, ref string buffer,  TripleDESCryptoServiceProvider cryptoService, byte[] key, byte[] IV)
		{
			// buffer must be non-null on entry even though its value is only overwritten.
			try
			{
				if(filename == null||buffer == null||
					filename == String.Empty||(cryptoService == null||key == null||IV == null))
				{
					// 2388 : Input Parameter is Null
					Common s_commone_exception = new Common(2388,"Secure",
						this.GetType().ToString()+", DecryptFile",System.Environment.StackTrace.ToString());
					throw s_commone_exception;
				}

				if(!File.Exists(Path.GetFullPath(filename)))
				{
					// 2392 : file is not exist
					Common c_exception = new Common(2392,"Secure",	
						this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
					throw c_exception;
				}

				rdlen=0;
				length=0;
				fileIn = new FileStream(filename, FileMode.Open, FileAccess.Read);
				totalLength = fileIn.Length;

				//Set the crypto key and IV.
				cryptoService.Key = key;
				cryptoService.IV  = IV;
				
				bufferOut = new MemoryStream();
				cryptoStream = new CryptoStream(bufferOut, cryptoService.CreateDecryptor(), CryptoStreamMode.Write);
				while(rdlen < totalLength)
				{
					length = fileIn.Read(bIn, 0, CSecureConstants.READ_SIZE);
					cryptoStream.Write(bIn, 0, length);
					rdlen = rdlen + length;
				}
				cryptoStream.FlushFinalBlock();

				byteIn = bufferOut.ToArray();

				switch(byteIn.Length == 0 ? 0 : byteIn[0])
				{
					case CSecureConstants.UTF8_BOM1:
						if(byteIn[1] == CSecureConstants.UTF8_BOM2 && byteIn[2]==CSecureConstants.UTF8_BOM3)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF8_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF8_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF8_BOM_SIZE);
							bufferIn = new MemoryStream(byteIn);
							// The reader gets byteIn with the mark included; StreamReader's
							// default UTF-8 decoding skips a leading UTF-8 mark, so the string
							// starts after it.
							buffer = new StreamReader(bufferIn).ReadToEnd();
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_LE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_LE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							bufferIn = new MemoryStream(byteOut);
							// The mark is already gone, so the byte order must be given
							// explicitly. false selects little-endian, and the second false stops
							// the encoding from adding a mark of its own.
							UnicodeEncoding unicodeEncoding = new UnicodeEncoding(false,false);
							buffer = new StreamReader(bufferIn, unicodeEncoding).ReadToEnd();
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					case CSecureConstants.UTF16_BE_BOM1:
						if(byteIn[1] == CSecureConstants.UTF16_BE_BOM2)
						{
							byteOut = new byte[byteIn.Length-CSecureConstants.UTF16_BOM_SIZE];
							Buffer.BlockCopy(byteIn, CSecureConstants.UTF16_BOM_SIZE, byteOut, 0, byteIn.Length-CSecureConstants.UTF16_BOM_SIZE);
							bufferIn = new MemoryStream(byteOut);
							// true selects big-endian, matching the stripped UTF16_BE mark.
							UnicodeEncoding unicodeEncoding = new UnicodeEncoding(true,false);
							buffer = new StreamReader(bufferIn, unicodeEncoding).ReadToEnd();
						}
						else
						{
							// 2391 : file is not utf8
							Common c_exception = new Common(2391,"Secure",	
								this.GetType().ToString()+", DecryptFile", System.Environment.StackTrace.ToString());
							throw c_exception;
						}
						break;
					default:
						byteOut = new byte[byteIn.Length];
						Buffer.BlockCopy(byteIn, 0, byteOut, 0, byteIn.Length);
						bufferIn = new MemoryStream(byteOut);
						// With no mark found, the bytes are decoded as UTF-8, StreamReader's
						// default.
						buffer = new StreamReader(bufferIn).ReadToEnd();
						break;
				}
				fileIn.Close();
			}
			catch(Common c_exception)
			{
				if(fileIn!=null)
				{
					fileIn.Close();
				}
				throw c_exception;
			}
			catch(Exception p_exception)
			{
				if(fileIn!=null)
				{
					fileIn.Close();
				}

				// 2390 : CDecode Procedure Exception
				if(!Common.CheckErrorIDExsists(p_exception))
					p_exception.Source = 2390.ToString() + "|" + p_exception.Source; 
				Common.Rethrow( p_exception);
			}
		}
		#endregion
	#endregion
	}
}
