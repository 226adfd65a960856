using System;
using System.Security.Cryptography;
using System.Text;

namespace valreza.AF.Common.Security
{
    /// <summary>
    /// Symmetrische Ver- und Entschlüsselung von Texten (UTF-8, als Base64-Text oder Byte-Array).
    /// Ohne Schlüssel gilt der Schlüssel von <see cref="SqlEncryption"/>; mit Schlüssel und Vektor wird TripleDES genutzt.
    /// Ein Schlüssel ungültiger Länge wirft schon im Konstruktor eine CryptographicException.
    /// </summary>
    public class Encryption
    {
        private readonly SymmetricAlgorithm _algorithm;

        public Encryption()
        {
            _algorithm = SqlEncryption.CreateAes();
        }

        public Encryption(byte[] tripleDesKey, byte[] vector)
        {
            _algorithm = TripleDES.Create();
            _algorithm.Key = tripleDesKey;
            _algorithm.IV = vector;
        }

        public byte[] EncryptToBytes(string clearText)
        {
            byte[] data = Encoding.UTF8.GetBytes(clearText);
            using (var encryptor = _algorithm.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public string Encrypt(string clearText)
        {
            return Convert.ToBase64String(EncryptToBytes(clearText));
        }

        public string Decrypt(byte[] encrypted)
        {
            using (var decryptor = _algorithm.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
            }
        }

        public string Decrypt(string encrypted)
        {
            return Decrypt(Convert.FromBase64String(encrypted));
        }
    }
}
