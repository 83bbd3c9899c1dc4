/*
 * Declares reversible string encryption and decryption, plus password hashing and checking a
 * password against a stored hash.
 */
namespace UtilityLayer.EncryptDecrypt
{
    public interface IEncrypDecrypt
    {
        string Decrypt(string stringToDecrypt);
        string Encrypt(string stringToEncrypt);
        string HashPassword(string password);
        bool VerifyPassword(string password, string hashedPassword);
    }
}
