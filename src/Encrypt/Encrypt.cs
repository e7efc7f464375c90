using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Encrypt
{
	/// <summary>
	/// Wraps a CryptoStream whose underlying stream carries the IV in its first bytes, followed by
	/// the ciphertext.
	/// </summary>
	internal class AesEncryptoStream : WrappedStream
	{
		// 変換
		private readonly ICryptoTransform _transform = null;

		//-------------------------------------------------------------------------
		// static methods
		//-------------------------------------------------------------------------
		// new 禁止.
		protected AesEncryptoStream(ICryptoTransform transform, CryptoStream cryptoStream) : base(cryptoStream)
		{
			_transform = transform;
		}

		// AES 暗号化ストリームを作成
		public static AesEncryptoStream create(Stream stream, Mode mode, int keyBits = 128)
		{
			var aes = new AesManaged();
			aes.BlockSize = 128;
			aes.KeySize = keyBits;
			aes.Key = Definitions.key;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;

			// The IV length is taken from the key size, not the 16-byte block size, so it only
			// matches the IV when keyBits is 128.
			int keyBytes = aes.KeySize >> 3;

			switch (mode)
			{
				// 暗号化
				case Mode.Encrypt:
				{
					// 初期化ベクトルを取得して先頭に書き込む
					{
						aes.GenerateIV();
						// Each stream gets a fresh random IV written in clear ahead of the data,
						// so the reader must consume exactly this many bytes first.
						stream.Write(aes.IV, 0, keyBytes);
					}

					var transform = aes.CreateEncryptor();
					var ss = new CryptoStream(stream, transform, CryptoStreamMode.Write);

					return new AesEncryptoStream(transform, ss);
				}

				// 復号化
				case Mode.Decrypt:
				{
					// 初期化ベクトルを先頭から読み込む
					byte[] iv = new byte[keyBytes];
					{
						// The return value of Read is not checked; a stream shorter than the IV
						// leaves trailing zero bytes in it.
						stream.Read(iv, 0, keyBytes);
						aes.IV = iv;
					}

					var transform = aes.CreateDecryptor();
					var ss = new CryptoStream(stream, transform, CryptoStreamMode.Read);

					return new AesEncryptoStream(transform, ss);
				}
			}

			// Only reached for a value outside the Mode enum.
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			// The wrapped CryptoStream is disposed first so the final padded block is flushed
			// before the transform is released.
			base.Dispose(disposing);
			if (disposing)
			{
				_transform.Dispose();
			}
		}

		// 動作モード
		public enum Mode
		{
			Encrypt = 0,
			Decrypt = 1,
		}
	}

	internal class AesEncryptor : IEncryptor
	{
		private Aes _aes = new AesManaged();

		public AesEncryptor(int keyBits = 128)
		{
			_aes.BlockSize = 128;
			_aes.KeySize = keyBits;
			_aes.Key = Definitions.key;
			_aes.Mode = CipherMode.CBC;
			_aes.Padding = PaddingMode.PKCS7;
		}

		//=========================================================================
		// ■ public
		//=========================================================================
		//-------------------------------------------------------------------------
		// field
		//-------------------------------------------------------------------------
		public int keyBits
		{
			get { return _aes.KeySize; }
			// A new size drops the key, so the fixed key is set again, which sets the size back to its own.
			set { _aes.KeySize = value; _aes.Key = Definitions.key; }
		}

		public int keyBytes
		{
			// Bytes from bits; 128 bits gives 16.
			get { return _aes.KeySize >> 3; }
		}

		//-------------------------------------------------------------------------
		// method
		//-------------------------------------------------------------------------
		// 暗号化
		public void encrypt(Stream source, Stream target)
		{
			// 初期化ベクトルを取得して先頭に書き込む
			{
				// A new IV per call, so the same input encrypts to different bytes each time.
				_aes.GenerateIV();
				byte[] iv = _aes.IV;
				target.Write(iv, 0, keyBytes);
			}

			// Disposing the CryptoStream writes the final PKCS7 block and also closes the target
			// stream.
			using (var transform = _aes.CreateEncryptor())
			using (var ss = new CryptoStream(target, transform, CryptoStreamMode.Write))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				while ((readed = source.Read(buffer, 0, buffer.Length)) > 0)
				{
					ss.Write(buffer, 0, readed);
				}
			}
		}

		// 復号化
		public void decrypt(Stream source, Stream target)
		{
			// 初期化ベクトルを先頭から読み込む
			{
				byte[] iv = new byte[keyBytes];
				source.Read(iv, 0, keyBytes);
				_aes.IV = iv;
			}

			// Disposing here also closes the source stream.
			using (var transform = _aes.CreateDecryptor())
			using (var ss = new CryptoStream(source, transform, CryptoStreamMode.Read))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				while ((readed = ss.Read(buffer, 0, buffer.Length)) > 0)
				{
					target.Write(buffer, 0, readed);
				}
			}
		}
	}

	internal static class Definitions
	{
		public static readonly System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
		/// <summary>
		/// Sixteen UTF-8 bytes, the 128-bit key both AES classes use.
		/// </summary>
		public static readonly byte[] key = encoding.GetBytes("PLACEHOLDER_KEY_");
	}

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
			// The GZip trailer is written only on dispose, which also closes the target stream.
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

	internal static class StreamExtensions
	{
		/// <summary>
		/// Named like Stream.CopyTo; on runtimes that have the instance method, that method is
		/// chosen over this extension.
		/// </summary>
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
