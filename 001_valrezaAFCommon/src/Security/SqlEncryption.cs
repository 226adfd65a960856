using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace valreza.AF.Common.Security
{
    /// <summary>
    /// Verschlüsselt das SQL-Passwort für Connection-Strings. Das Ergebnis ist "CRYPT:" und der
    /// AES-verschlüsselte Text in Base64 (ohne ';', also im Connection-String erlaubt).
    /// Entschlüsseln gibt einen Text ohne dieses Präfix unverändert zurück: er gilt als Klartext.
    /// </summary>
    public class SqlEncryption
    {
        private const string Prefix = "CRYPT:";

        public string EncryptPasswordForSql(string clearPassword)
        {
            if (string.IsNullOrEmpty(clearPassword) || IsEncrypted(clearPassword))
            {
                return clearPassword;
            }

            using (var aes = CreateAes())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(clearPassword);
                    cs.Write(data, 0, data.Length);
                }

                return Prefix + Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Ein verschlüsselter Text, der sich nicht entschlüsseln lässt, wirft CryptographicException
        /// bzw. FormatException.
        /// </summary>
        public string DecryptPasswordForSql(string password)
        {
            if (!IsEncrypted(password))
            {
                return password;
            }

            byte[] data = Convert.FromBase64String(password.Substring(Prefix.Length));
            using (var aes = CreateAes())
            using (var decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static bool IsEncrypted(string password)
        {
            return password != null && password.StartsWith(Prefix, StringComparison.Ordinal);
        }

        internal static Aes CreateAes()
        {
            var aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes("valreza.SqlEncryption", Encoding.UTF8.GetBytes("SqlPasswordSalt"), 1000))
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }

            return aes;
        }
    }
}
