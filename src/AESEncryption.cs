using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The contests file's encryption: AES (CBC, PKCS7 padding) of UTF-8 text. The file carries the
/// key; the IV is the same for every file: 16 zero bytes.
/// </summary>
public class AESEncryption
{
    private static readonly byte[] s_iv = new byte[16];

    public string DecryptStringFromBytesAES(byte[] cipherText, byte[] key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = s_iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (MemoryStream input = new MemoryStream(cipherText))
            using (CryptoStream crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
