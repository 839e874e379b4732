/*
 * Shared constants for the secure namespace: byte-order-mark sizes and bytes, the chunk size, and
 * strings used to build error details.
 */
namespace secure
{
	public class CSecureConstants
	{
		#region PUBLIC CONSTANTS

		public const int ZERO = 0;
		public const int UTF8_BOM_SIZE = 3;
		public const int UTF16_BOM_SIZE = 2;
		/// <summary>
		/// Chunk length for every CEncode read loop.
		/// </summary>
		public const int READ_SIZE = 1024;

		public const byte UTF8_BOM1 = 0xEF;
		public const byte UTF8_BOM2 = 0xBB;
		public const byte UTF8_BOM3 = 0xBF;

		public const byte UTF16_BE_BOM1 = 0xFE;
		public const byte UTF16_BE_BOM2 = 0xFF;
		public const byte UTF16_LE_BOM1 = 0xFF;
		public const byte UTF16_LE_BOM2 = 0xFE;

		public const string PIPE = "|";
		public const string SECURE = "Secure";
		public const string COMMA_SPACE = ", ";

		#endregion
	}
}
