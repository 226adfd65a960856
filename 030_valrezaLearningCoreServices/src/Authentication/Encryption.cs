/*
 * Wraps the shared security library's encryption: one class marks encrypted text with a prefix,
 * and one delegates straight to the library and checks passwords. The prefix lets stored values be
 * told apart from plain ones, so Encrypt can be called twice without encrypting twice and Decrypt
 * passes unmarked text through unchanged.
 */
using System;
using System.Security;

namespace valreza.Learning.Core.Services.Authentication
{
    public class EncryptByVersion : IEncryption
    {
        #region IEncryption Members

        public string Encrypt(string plainText)
        {
            string nEncrypt;

            // Text already carrying the prefix is returned as is, so encrypting an already
            // encrypted value leaves it unchanged; a null argument throws here from StartsWith.
            if (!plainText.StartsWith("CryptV1="))
            {
                nEncrypt = "CryptV1=" + new Encryption().Encrypt(plainText);
            }
            else
            {
                nEncrypt = plainText;
            }

            return nEncrypt;
        }

        public string Decrypt(string storedPassword)
        {
            string nDecrypt;

            if (storedPassword.StartsWith("CryptV1="))
            {
                // Replace removes every occurrence of the prefix, not just the leading one, before
                // the rest is decrypted.
                nDecrypt = new Encryption().Decrypt(storedPassword.Replace("CryptV1=", ""));
            }
            else
            {
                nDecrypt = storedPassword; //ist nicht verschlüsselt, liefere exact, wie eingegeben
            }

            return nDecrypt;
        }

        #endregion
    }

    public class Encryption : IEncryption
    {
        #region IEncryption Members

        /// <summary>
        /// Decrypts the stored value and compares it with the clear text by exact, case-sensitive
        /// string equality. Empty or null inputs throw SecurityException before any decryption is
        /// tried.
        /// </summary>
        public bool Authenticate(string clearText, string storedPassword)
        {
            if (string.IsNullOrEmpty(clearText)) throw new SecurityException("Kein Passwort übergeben");
            if (string.IsNullOrEmpty(storedPassword)) throw new SecurityException("Kein Passwort gespeichert");

            var crypt = new AF.Common.Security.Encryption();
            string fromDb = crypt.Decrypt(storedPassword);

            return fromDb.Equals(clearText);
        }

        public string Encrypt(string clearTextInput)
        {
            return new AF.Common.Security.Encryption().Encrypt(clearTextInput);
        }

        public string Decrypt(byte[] encrypted) 
        {
            return new AF.Common.Security.Encryption().Decrypt(encrypted);
        }

        public byte[] EncryptToBytes(string clearTextInput)
        {
            return new AF.Common.Security.Encryption().EncryptToBytes(clearTextInput);
        }

        public string Decrypt(string encrypted)
        {
            return new AF.Common.Security.Encryption().Decrypt(encrypted);
        }

        #endregion
    }
}
