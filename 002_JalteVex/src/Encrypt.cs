using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

class Encrypt


{
    public const string sKy = "KEY_PLACEHOLDER_0000000000000000"; // 32 character this is my defult value, may be you can change this
    public const string sIV = "IV_PLACEHOLDER_00000000000000000";// initalization vector can be changed
    static void Main(string[] args)
    {
    }

    /// <summary>
    /// Key and IV are taken as ASCII bytes, so a 256-bit key and a 256-bit block need exactly 32
    /// ASCII characters each.
    /// </summary>
    public static string DecryptRJ256(string prm_key, string prm_iv, string prm_text_to_decrypt)
    {
        var sEncrypted = prm_text_to_decrypt;

        // BlockSize 256 is Rijndael-specific and is not AES, so EncryptRJ256 must be used with the
        // same key, IV, padding and block size.
        var myRijndael = new RijndaelManaged
        {
            Padding = PaddingMode.PKCS7,
            Mode = CipherMode.CBC,
            KeySize = 256,
            BlockSize = 256
        };
        var key = Encoding.ASCII.GetBytes(prm_key);
        var IV = Encoding.ASCII.GetBytes(prm_iv);

        var decryptor = myRijndael.CreateDecryptor(key, IV);

        var sEncryptedString = sEncrypted;
        // The input must be Base64, as produced by EncryptRJ256.
        var fromEncrypt = Convert.FromBase64String(sEncryptedString);

        // The buffer is sized to the ciphertext, which is at least as long as the plaintext, so
        // only the bytes actually read are taken into the returned string.
        var fromEncrypt2 = new byte[fromEncrypt.Length];

        var msDecrypt = new MemoryStream(fromEncrypt);
        var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);


        // Read is repeated until the stream ends, and the bytes it returns are counted.
        var total = 0;
        int read;
        while ((read = csDecrypt.Read(fromEncrypt2, total, fromEncrypt2.Length - total)) > 0)
        {
            total += read;
        }

        return Encoding.ASCII.GetString(fromEncrypt2, 0, total);
    }

      /// <summary>
      /// Text is encoded as ASCII, so any character outside ASCII becomes '?' before encryption.
      /// </summary>
      static public string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {   
        string sToEncrypt = prm_text_to_encrypt;
        
        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Padding = PaddingMode.PKCS7;
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.KeySize = 256;
        myRijndael.BlockSize = 256;
        
        byte[] key = Encoding.ASCII.GetBytes(prm_key);
        byte[] IV = Encoding.ASCII.GetBytes(prm_iv); 
        
        ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);
        
        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
        
        byte[] toEncrypt = Encoding.ASCII.GetBytes(sToEncrypt);
        
        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // FlushFinalBlock writes the PKCS7-padded last block; without it the final block never
        // reaches the memory stream.
        csEncrypt.FlushFinalBlock();
        
        byte[] encrypted = msEncrypt.ToArray();
        
        return (Convert.ToBase64String(encrypted));
    }
    

}
