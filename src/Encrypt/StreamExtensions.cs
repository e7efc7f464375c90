/*
 * Adds a CopyTo that copies a stream's remaining bytes to another in chunks of bufferSize, 4096 by
 * default, stopping when a read returns 0.
 */
using System.IO;

namespace Encrypt
{
	internal static class StreamExtensions
	{
		public static void CopyTo(this Stream source, Stream target, int bufferSize = 4096)
		{
			byte[] buffer = new byte[bufferSize];
			int readed = 0;
			while ((readed = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				target.Write(buffer, 0, readed);
			}
		}
	}
}
