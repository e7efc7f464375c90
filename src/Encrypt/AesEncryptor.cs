/*
 * Encrypts or decrypts a whole stream into another with AES in CBC mode and PKCS7 padding, under
 * the fixed key from Definitions. encrypt writes a newly generated IV to the target and then the
 * ciphertext. decrypt expects that IV at the start of the source, so output from encrypt is the
 * input decrypt reads. One Aes instance per object holds the key, and each call overwrites its IV.
 */
using System.IO;
using System.Security.Cryptography;

namespace Encrypt
{
	internal class AesEncryptor : IEncryptor
	{
		/// <summary>
		/// Shared by both methods; it keeps the key and the IV of the most recent call.
		/// </summary>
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
			// Key size in bytes, for example 128 >> 3 = 16, which is used as the IV length in both
			// methods.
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
				_aes.GenerateIV();
				byte[] iv = _aes.IV;
				// The IV goes out in plain form ahead of the ciphertext.
				target.Write(iv, 0, keyBytes);
			}

			// Leaving these using blocks disposes the CryptoStream, which writes the last padded
			// block; the ciphertext in target is incomplete before that.
			using (var transform = _aes.CreateEncryptor())
			using (var ss = new CryptoStream(target, transform, CryptoStreamMode.Write))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				// Copies in 1024-byte chunks until source reports end of data.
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
				// Consumes the IV from the source's current position, so the CryptoStream then
				// starts reading at the first ciphertext byte.
				source.Read(iv, 0, keyBytes);
				_aes.IV = iv;
			}

			using (var transform = _aes.CreateDecryptor())
			using (var ss = new CryptoStream(source, transform, CryptoStreamMode.Read))
			{
				byte[] buffer = new byte[1024];
				int readed = 0;
				// Each read pulls ciphertext from source and returns plaintext; the padding is
				// stripped when the last block is reached.
				while ((readed = ss.Read(buffer, 0, buffer.Length)) > 0)
				{
					target.Write(buffer, 0, readed);
				}
			}
		}
	}
}
