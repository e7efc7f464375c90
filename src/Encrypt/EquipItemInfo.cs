using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Encrypt
{
    interface ICompressor
    {
        /// <summary>
        /// Reads from source and writes the reversed result to target; each decompress undoes
        /// compress.
        /// </summary>
        void compress(System.IO.Stream source, System.IO.Stream target);
        void decompress(System.IO.Stream source, System.IO.Stream target);
    }
    /// <summary>
    /// Same stream-to-stream contract as ICompressor: decrypt reverses encrypt.
    /// </summary>
    interface IEncryptor
    {
        void encrypt(System.IO.Stream source, System.IO.Stream target);
        void decrypt(System.IO.Stream source, System.IO.Stream target);
    }
}
