/*
 * Base class for layered streams: subclasses hand their inner stream to the constructor and get
 * every read, write, seek, length and position call passed straight through. A subclass can add
 * its own cleanup by overriding Dispose, as AesEncryptoStream does for its transform. What the
 * wrapper can do is exactly what the inner stream can do, so a CryptoStream inside reports CanSeek
 * as false.
 */
using System.IO;

namespace Encrypt
{
	/// <summary>
	/// Stream that forwards every call to the stream it wraps and disposes that stream with itself.
	/// </summary>
	public abstract class WrappedStream : Stream
	{
		// 内部ストリーム
		private readonly Stream _stream = null;

		//-------------------------------------------------------------------------
		// constructor
		//-------------------------------------------------------------------------
		protected WrappedStream(Stream stream)
		{
			// Never checked for null; every member dereferences it.
			_stream = stream;
		}

		//-------------------------------------------------------------------------
		// Stream
		//-------------------------------------------------------------------------
		public override bool CanRead { get { return _stream.CanRead; } }
		public override bool CanSeek { get { return _stream.CanSeek; } }
		public override bool CanWrite { get { return _stream.CanWrite; } }
		public override long Length { get { return _stream.Length; } }

		public override long Position
		{
			get { return _stream.Position; }
			set { _stream.Position = value; }
		}

		public override void Flush()
		{
			_stream.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return _stream.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return _stream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			_stream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_stream.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The inner stream is disposed before the base Stream disposal runs.
				_stream.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
