/*
 * Builds a stream that encrypts or decrypts with AES in CBC mode and PKCS7 padding, using the
 * fixed key from Definitions. In Encrypt mode it first writes a freshly generated IV to the given
 * stream, so the ciphertext follows it. In Decrypt mode it reads that IV back from the front, so
 * both ends depend on this layout. All stream calls on the result go to a CryptoStream. Disposing
 * the result disposes that CryptoStream and then the transform.
 */
using System.IO;
using System.Security.Cryptography;

namespace Encrypt
{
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
			// Assigning Key after KeySize makes the key's own length the size in effect, so
			// keyBytes below follows the key in Definitions.
			aes.Key = Definitions.key;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;

			// With a 128-bit key this is 16, the same as the 128-bit block, and it serves as the
			// IV length below.
			int keyBytes = aes.KeySize >> 3;

			switch (mode)
			{
				// 暗号化
				case Mode.Encrypt:
				{
					// 初期化ベクトルを取得して先頭に書き込む
					{
						aes.GenerateIV();
						stream.Write(aes.IV, 0, keyBytes);
					}

					var transform = aes.CreateEncryptor();
					// Bytes written through the wrapper come out encrypted after the IV; the last
					// padded block is written only when this CryptoStream is disposed.
					var ss = new CryptoStream(stream, transform, CryptoStreamMode.Write);

					return new AesEncryptoStream(transform, ss);
				}

				// 復号化
				case Mode.Decrypt:
				{
					// 初期化ベクトルを先頭から読み込む
					byte[] iv = new byte[keyBytes];
					{
						stream.Read(iv, 0, keyBytes);
						aes.IV = iv;
					}

					var transform = aes.CreateDecryptor();
					// Reads through the wrapper return plaintext decrypted from the bytes that
					// follow the IV.
					var ss = new CryptoStream(stream, transform, CryptoStreamMode.Read);

					return new AesEncryptoStream(transform, ss);
				}
			}

			// Reached only for a Mode value other than the two members, and the caller then gets
			// null.
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			// The base disposal runs first, so the CryptoStream finishes its final block while the
			// transform is still usable.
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
}
