using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace UtilityLayer.EncryptDecrypt
{
    // AES-CBC with a key and IV derived from the "EncryptDecrypt:Key" setting: the same text always
    // gives the same cipher text and Decrypt reverses it. Passwords are not encrypted but hashed: PBKDF2
    // (SHA-256) with a random salt per password, stored as "salt.hash" in Base64, checked by VerifyPassword.
    public class EncrypDecrypt : IEncrypDecrypt
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public EncrypDecrypt(IConfiguration configuration)
        {
            // A missing EncryptDecrypt:Key throws here, at construction, rather than on first use.
            var secret = Encoding.UTF8.GetBytes(configuration["EncryptDecrypt:Key"]);
            // SHA-256 yields the 32 bytes of an AES-256 key, and MD5 yields the 16 bytes of one
            // CBC block for the IV. Changing the setting leaves earlier cipher text undecryptable.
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

        public string HashPassword(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            return Convert.ToBase64String(salt) + "." + Convert.ToBase64String(Pbkdf2(password, salt));
        }

        public bool VerifyPassword(string password, string hashedPassword)
        {
            var parts = hashedPassword.Split('.');
            // False for a null password or a stored value not split by exactly one dot; a part
            // that is not Base64 throws.
            return password != null && parts.Length == 2 &&
                CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(parts[1]), Pbkdf2(password, Convert.FromBase64String(parts[0])));
        }

        private static byte[] Pbkdf2(string password, byte[] salt)
            => Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);
    }
}
