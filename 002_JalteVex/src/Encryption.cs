/*
 * Converts strings to Base64 Rijndael ciphertext and back through one shared setup routine.
 * EncryptData and DecryptData each build a fresh cipher via InitRijndaelManaged with the same key,
 * IV, 256-bit block and CBC mode, differing only in padding and direction. Transform failures are
 * logged and become a null result.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class Encryption {

    public Encryption()
    {
    }

    #region Own Implementation

    /// <summary>
    /// Encrypts the toEncrypt parameter via Rijndael
    /// </summary>
    public static string EncryptData(string toEncrypt)
    {
        // Null or empty input yields null, so an empty string cannot round-trip.
        if (String.IsNullOrEmpty(toEncrypt))
            return null;

        var data = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDael;
        ICryptoTransform rTransform;

        // Zero padding fills the last 32-byte block: a 5-byte UTF-8 input becomes 32 ciphertext
        // bytes, or 44 Base64 characters.
        if (InitRijndaelManaged(out rDael, out rTransform, PaddingMode.Zeros, true))
        {
            try
            {
                byte[] arrResult = rTransform.TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(arrResult);
            }
            catch (Exception e)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Critical, "Encryption error: " + e.Message + "\n" + e.StackTrace);
            }
            finally
            {
                rDael.Clear();
            }
        }

        return null;
    }

    /// <summary>
    /// Decrypts the toDecrypt parameter via Rijndael
    /// </summary>
    public static string DecryptData(string toDecrypt)
    {
        if (String.IsNullOrEmpty(toDecrypt))
            return null;

        // This decode is outside the try, so malformed Base64 throws to the caller instead of
        // returning null.
        var data = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDael;
        ICryptoTransform rTransform;

        // Zero padding carries no length marker, so the cipher removes nothing here and the
        // trailing zeros are trimmed from the text afterwards.
        if (InitRijndaelManaged(out rDael, out rTransform, PaddingMode.None, false))
        {
            try
            {
                byte[] arrResult = rTransform.TransformFinalBlock(data, 0, data.Length);
                String insecureInput = System.Text.Encoding.UTF8.GetString(arrResult); ;
                // In the example, the 32 decrypted bytes are the 5 original bytes plus 27 zero
                // bytes, which this trim drops.
                return insecureInput.TrimEnd('\0');
            }
            catch (Exception e)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Critical, "Decryption error: " + e.Message + "\n" + e.StackTrace);
            }
            finally
            {
                rDael.Clear();
            }
        }

        return null;
    }

    public static bool InitRijndaelManaged(out RijndaelManaged rDael, out ICryptoTransform rTransform, PaddingMode mode, bool isEncryptor)
    {
        // Both try blocks always run, so ret stays true only if the settings and the transform
        // both succeed.
        bool ret = true;
        rDael = new RijndaelManaged();
        rTransform = null;

        var key = System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER______");
        var salt = System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_IV_PLACEHOLDER_______");

        try
        {
            // At 256-bit block and key sizes, Key and IV must each be 32 bytes, or the setter
            // throws and the catch marks failure.
            rDael.BlockSize = 256;
            rDael.KeySize = 256;
            rDael.Mode = CipherMode.CBC;
            rDael.Padding = mode;
            rDael.Key = key;
            rDael.IV = salt;
        }
        catch (Exception e)
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.Critical, "Encryption error (gen. crypto): " + e.Message + "\n" + e.StackTrace);
            ret = false;
        }

        try
        {
            rTransform = isEncryptor ? rDael.CreateEncryptor() : rDael.CreateDecryptor();
        }
        catch (Exception e)
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.Critical, "Encryption error (gen. transform): " + e.Message + "\n" + e.StackTrace);
            ret = false;
        }

        return ret;
    }

    #endregion
}
