/*
 * Compresses or decompresses a whole stream into another with GZip, copying in 1024-byte chunks.
 * compress reads plain bytes from source and writes GZip data into target. decompress reads GZip
 * data from source and writes the plain bytes to target.
 */
using System.IO;
using System.IO.Compression;

namespace Encrypt
{
	internal class GZipCompressor : ICompressor
	{
		//=========================================================================
		// ■ public
		//=========================================================================
		//-------------------------------------------------------------------------
		// constructor&destructor
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		// field
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		// method
		//-------------------------------------------------------------------------
		public void compress(Stream source, Stream target)
		{
			// The GZip footer is written when this stream is disposed. The GZipStream is created
			// without leaveOpen, so disposing it also closes target.
			using (var gz = new GZipStream(target, CompressionMode.Compress))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				while ((readed = source.Read(buffer, 0, buffer.Length)) > 0)
				{
					gz.Write(buffer, 0, readed);
				}
			}
		}

		public void decompress(Stream source, Stream target)
		{
			// Created without leaveOpen, so disposal at the end of this block also closes source.
			using (var gz = new GZipStream(source, CompressionMode.Decompress))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				while ((readed = gz.Read(buffer, 0, buffer.Length)) > 0)
				{
					target.Write(buffer, 0, readed);
				}
			}
		}
	}
}
