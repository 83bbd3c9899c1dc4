namespace UtilityLayer.EncryptDecrypt
{
    public interface IEncrypDecrypt
    {
        string Decrypt(string stringToDecrypt);
        string Encrypt(string stringToEncrypt);
    }
}
