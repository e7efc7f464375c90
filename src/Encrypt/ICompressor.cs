/*
 * Contract for stream-to-stream compression and its inverse, which GZipCompressor implements.
 */
namespace Encrypt
{
    interface ICompressor
    {
        void compress(System.IO.Stream source, System.IO.Stream target);
        void decompress(System.IO.Stream source, System.IO.Stream target);
    }
}
