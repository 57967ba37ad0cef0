/*
 * Provides two string ciphers. DpapiStringProtector wraps Windows DPAPI for the current user with
 * fixed extra entropy, turning UTF-16 text into Base64 and back. TripleDesCipher runs Triple DES
 * with a fixed key and IV; Encrypt takes Base64 input and returns UTF-16 text, and Decrypt
 * converts in the reverse order.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

internal class DpapiStringProtector : MigrationTarget
{
    private readonly byte[] optionalEntropyToDpapi;
    private readonly string optionalEntropy = "ą4jU! #:$j@t";

    public DpapiStringProtector()
    {
        // The entropy bytes are computed once; Unprotect must use the same entropy that Protect
        // used, or decryption fails.
        optionalEntropyToDpapi = System.Text.Encoding.ASCII.GetBytes(optionalEntropy);
    }

    public string Protect(string valueToEncrypt)
    {
        byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(valueToEncrypt);
        // With CurrentUser scope, only the same Windows user account can unprotect the result.
        var encryptedBytes = ProtectedData.Protect(textBytes, optionalEntropyToDpapi, DataProtectionScope.CurrentUser);

        return Convert.ToBase64String(encryptedBytes);
    }

    public string Unprotect(string valueToDecrypt)
    {
        var encryptedBytes = Convert.FromBase64String(valueToDecrypt);
        var decryptedBytes = System.Security.Cryptography.ProtectedData.Unprotect(encryptedBytes, optionalEntropyToDpapi, DataProtectionScope.CurrentUser);

        return System.Text.Encoding.Unicode.GetString(decryptedBytes);
    }

    public string UnprotectOrNull(string valueToDecrypt)
    {
        try
        {
            // Only a CryptographicException becomes null; invalid Base64 input still throws a
            // FormatException from Convert.FromBase64String.
            return Unprotect(valueToDecrypt);
        }
        catch(CryptographicException )
        {
            return null;
        }
    }
}

internal static class TripleDesCipher
{
    internal static string Encrypt(string valueToEncrypt)
    {
        var tripleDes = new TripleDESCryptoServiceProvider();
        // Each character is cast to a byte, which keeps only its low 8 bits.
        var key = "ą4jU! #:$j@u".Select(c => (byte)c).ToArray();
        var IV = "ą4R4! #:$j@u".Select(c => (byte)c).ToArray();
        var encryptor = tripleDes.CreateEncryptor(key, IV);
        // The input is decoded from Base64 and the ciphertext bytes are returned as UTF-16 text.
        byte[] bytes = Convert.FromBase64String(valueToEncrypt);
        var encryptedBytes = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        return System.Text.Encoding.Unicode.GetString(encryptedBytes);
    }

    internal static string Decrypt(string valueToDecrypt)
    {
        var tripleDes = new TripleDESCryptoServiceProvider();
        var key = "ą4jU! #:$j@u".Select(c => (byte)c).ToArray();
        var IV = "ą4R4! #:$j@u".Select(c => (byte)c).ToArray();
        var decryptor = tripleDes.CreateDecryptor(key, IV);
        // The text is turned back into bytes as UTF-16 before decryption, and the plaintext bytes
        // are returned as Base64.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(valueToDecrypt);
        var decryptedBytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        return Convert.ToBase64String(decryptedBytes);
    }
}
