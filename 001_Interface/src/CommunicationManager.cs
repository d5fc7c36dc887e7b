using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Writes and reads the launcher's JSON files (Json.NET, indented). An encrypted file holds the
/// JSON text in code page 1252, AES encrypted (CBC, PKCS7) with a key and IV derived from the
/// key and salt below, as Base64: the scheme UpdateManager.Decrypt reverses.
/// </summary>
public static class CommunicationManager
{
    // The same values as UpdateManager's _KeySalt and _DecryptSalt.
    private static readonly string _KeySalt = "<ENCRYPTION_KEY_PLACEHOLDER>";
    private static readonly byte[] _Salt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");

    public static void ExportClass(string path, object o)
    {
        ExportClass(path, o, false);
    }

    public static void ExportClass(string path, object o, bool encrypted)
    {
        string json = JsonConvert.SerializeObject(o, Formatting.Indented);
        File.WriteAllText(path, encrypted ? Encrypt(json) : json);
    }

    /// <summary>
    /// Null when the file is missing or unreadable. With encrypted set, a plain JSON file is read
    /// too, since some files are written plainly and read back that way.
    /// </summary>
    public static object ImportClass(string path, Type type, bool encrypted)
    {
        try
        {
            string text = File.ReadAllText(path);
            if (encrypted && !text.TrimStart().StartsWith("{"))
                text = Decrypt(text);
            return JsonConvert.DeserializeObject(text, type);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Can't read " + path + " : " + e.Message);
            return null;
        }
    }

    private static Aes CreateAes()
    {
        byte[] keyAndIV = Rfc2898DeriveBytes.Pbkdf2(_KeySalt, _Salt, 1000, HashAlgorithmName.SHA1, 48);
        Aes aes = Aes.Create();
        aes.Key = keyAndIV[..32];
        aes.IV = keyAndIV[32..];
        return aes;
    }

    private static string Encrypt(string plainText)
    {
        using (Aes aes = CreateAes())
        {
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(plainText);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    private static string Decrypt(string cipherText)
    {
        using (Aes aes = CreateAes())
        {
            byte[] bytes = Convert.FromBase64String(cipherText);
            return Encoding.GetEncoding(1252).GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }
}
