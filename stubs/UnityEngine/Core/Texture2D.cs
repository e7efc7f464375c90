// Stand-in for UnityEngine.Texture and Texture2D: a texture of a size whose pixels stay blank; EncodeToPNG writes a valid PNG of it.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		private readonly int _width;
		private readonly int _height;

		internal Texture2D() : this(1, 1, TextureFormat.RGB24, false) {}

		/// <summary>
		/// The format and mipChain arguments are ignored here; Unity creates the texture with that
		/// pixel format and mipmap setting.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			_width = width;
			_height = height;
		}

		public override int width { get { return _width; } }
		public override int height { get { return _height; } }

		// Nothing is rendered, so there is nothing to read.
		public void ReadPixels(Rect source, int destX, int destY) {}

		/// <summary>
		/// This does nothing here, whereas Unity uploads the texture's changed pixels to the GPU.
		/// </summary>
		public void Apply() {}

		// An 8-bit RGB PNG of black pixels.
		public byte[] EncodeToPNG()
		{
			var rows = new byte[(_width * 3 + 1) * _height];
			byte[] compressed;
			using (var buffer = new MemoryStream())
			{
				using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal)) zlib.Write(rows, 0, rows.Length);
				compressed = buffer.ToArray();
			}
			var header = new byte[13];
			writeBigEndian(header, 0, (uint)_width);
			writeBigEndian(header, 4, (uint)_height);
			header[8] = 8;
			header[9] = 2;
			using (var png = new MemoryStream())
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				writeChunk(png, "IHDR", header);
				writeChunk(png, "IDAT", compressed);
				writeChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private static void writeChunk(Stream stream, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 12];
			writeBigEndian(chunk, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < chunk.Length - 4; i++)
			{
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			writeBigEndian(chunk, chunk.Length - 4, ~crc);
			stream.Write(chunk, 0, chunk.Length);
		}

		private static void writeBigEndian(byte[] bytes, int offset, uint value)
		{
			bytes[offset] = (byte)(value >> 24);
			bytes[offset + 1] = (byte)(value >> 16);
			bytes[offset + 2] = (byte)(value >> 8);
			bytes[offset + 3] = (byte)value;
		}
	}
}
