using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace UtilityLayer.EncryptDecrypt
{
    // AES-CBC with a key and IV derived from the "EncryptDecrypt:Key" setting: the same text always
    // gives the same cipher text (stored passwords are compared with Encrypt(input)) and Decrypt reverses it.
    public class EncrypDecrypt : IEncrypDecrypt
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public EncrypDecrypt(IConfiguration configuration)
        {
            var secret = Encoding.UTF8.GetBytes(configuration["EncryptDecrypt:Key"]);
            key = SHA256.HashData(secret);
            iv = MD5.HashData(secret);
        }

        public string Encrypt(string stringToEncrypt)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(stringToEncrypt), iv));
        }

        public string Decrypt(string stringToDecrypt)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stringToDecrypt), iv));
        }
    }
}
