/*
 * Holds the shared UTF-8 encoding, which writes no byte order mark, and the fixed AES key bytes
 * encoded with it.
 */
namespace Encrypt
{
	internal static class Definitions
	{
		public static readonly System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
		public static readonly byte[] key = encoding.GetBytes("PLACEHOLDER_KEY_");
	}
}
