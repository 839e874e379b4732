/*
 * A command-line tool that checks for exactly five arguments with "encrypt" or "decrypt" first. It
 * turns the hex key and IV into bytes and passes both paths to the matching file call on ISecure.
 * It returns 1 on a usage error or on any exception, and 0 otherwise.
 */
using System;
using secure;

namespace example
{
	/// <summary>
	/// encrypts or decrypts a file into another file: encrypt|decrypt INPUT OUTPUT KEY IV
	/// </summary>
	public class Program
	{
		public static int Main( string[] args )
		{
			if( ( args.Length != 5 ) || ( ( args[ 0 ] != "encrypt" ) && ( args[ 0 ] != "decrypt" ) ) )
			{
				Console.WriteLine( "usage: encrypt|decrypt INPUT OUTPUT KEY(48 hex digits) IV(16 hex digits)" );
				return 1;
			}

			try
			{
				ISecure secure = new CEncodeDecode( );
				Byte[] key = Convert.FromHexString( args[ 3 ] );
				Byte[] IV = Convert.FromHexString( args[ 4 ] );

				if( args[ 0 ] == "encrypt" )
				{
					secure.EncryptFile( args[ 1 ], args[ 2 ], key, IV );
				}
				else
				{
					secure.DecryptFile( args[ 1 ], args[ 2 ], key, IV );
				}
			}
			catch( Exception e )
			{
				// For a CCustomException, Source reads "errorID|module".
				Console.WriteLine( e.Source + ": " + e.Message );
				return 1;
			}

			return 0;
		}
	}
}
