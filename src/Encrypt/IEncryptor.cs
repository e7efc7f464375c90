/*
 * Contract for stream-to-stream encryption and its inverse, which AesEncryptor implements.
 */
namespace Encrypt
{
    interface IEncryptor
    {
        void encrypt(System.IO.Stream source, System.IO.Stream target);
        void decrypt(System.IO.Stream source, System.IO.Stream target);
    }
}
