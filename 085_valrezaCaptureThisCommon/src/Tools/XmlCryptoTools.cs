/*
 * Stores XML documents as encrypted text. WriteToFile serializes an XDocument, encrypts it and
 * writes Base64; LoadFromFile and LoadFromContent decrypt and then parse. Encryption is Rijndael
 * in CBC mode with a 256-bit key derived from pw through PasswordDeriveBytes. Both directions
 * depend on identical default salt, hash name, iteration count and IV, so changing a default in
 * one method but not the other makes existing content unreadable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    public class XmlCryptoTools
    {
        /// <summary>
        /// Every key is derived from this passphrase, so content written with one value cannot be
        /// loaded with another.
        /// </summary>
        private string pw = "PASSWORD_PLACEHOLDER";

        public XDocument LoadFromFile(string FileName)
        {
            // File read errors, invalid Base64 and padding failures during decryption all reach
            // the caller unhandled.
            string r = File.ReadAllText(FileName);
            //Again, there is no error checking, it is better if string r gets decrypted and an invalid XML string is parsed to throw an exception
            string dr = decrypt(r, pw);

            // Empty content decrypts to an empty string, which XDocument.Parse rejects with an
            // XmlException.
            XDocument xDoc = XDocument.Parse(dr);
            return xDoc;
        }

        public XDocument LoadFromContent(string encryptedXmlContent)
        {
            string dr = decrypt(encryptedXmlContent, pw);

            XDocument xDoc = XDocument.Parse(dr);
            return xDoc;
        }

        public void WriteToFile(string fileName, XDocument xml)
        {
            string data = xml.ToString();
            data = encrypt(data, pw);
            File.WriteAllText(fileName, data);
        }

        private static string encrypt(string PlainText, string Password,
            string Salt = "SALT_PLACEHOLDER", string HashAlgorithm = "SHA1",
            int PasswordIterations = 2, string InitialVector = "IV_PLACEHOLDER16",
            int KeySize = 256)
        {
            // Null or empty plain text returns "" instead of a Base64 block.
            if (string.IsNullOrEmpty(PlainText)) return "";
            byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(PlainText);
            var password = new PasswordDeriveBytes(Password,
                saltValueBytes, HashAlgorithm, PasswordIterations);
            // KeySize is in bits, so 256 / 8 = 32 key bytes are requested from the derived byte
            // stream.
            byte[] keyBytes = password.GetBytes(KeySize / 8);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            // Only the mode is set; the default block size is 128 bits, so the IV bytes must be 16
            // long.
            symmetricKey.Mode = CipherMode.CBC;
            byte[] cipherTextBytes = null;
            using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes))
            {
                using (var memStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        // The buffer is copied after FlushFinalBlock so that the final padded
                        // block is included in the output.
                        cipherTextBytes = memStream.ToArray();
                        memStream.Close();
                        cryptoStream.Close();
                    }
                }
            }
            symmetricKey.Clear();
            return Convert.ToBase64String(cipherTextBytes);
        }

        private static string decrypt(string CipherText, string Password, string Salt = "SALT_PLACEHOLDER", string HashAlgorithm = "SHA1", int PasswordIterations = 2, string InitialVector = "IV_PLACEHOLDER16", int KeySize = 256)
        {
            if (string.IsNullOrEmpty(CipherText)) return "";
            byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
            byte[] cipherTextBytes = Convert.FromBase64String(CipherText);
            var password = new PasswordDeriveBytes(Password, saltValueBytes, HashAlgorithm, PasswordIterations);
            byte[] keyBytes = password.GetBytes(KeySize / 8);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            // Padded cipher text is never shorter than its plain text, so a buffer of the cipher
            // length is large enough; only byteCount bytes are decoded.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];
            int byteCount = 0;
            using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes))
            {
                using (var memStream = new MemoryStream(cipherTextBytes))
                {
                    using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                    {
                        byteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                        memStream.Close();
                        cryptoStream.Close();
                    }
                }
            }
            symmetricKey.Clear();
            return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
        }
    }
}
