/*
 * Tests the encryption helpers of valreza.AF.Common.Security. A SQL password encrypted by
 * SqlEncryption must come back through SqlPasswordEncrypter.GetPassword, and a clear one must pass
 * through unchanged. The private AutoEncryptSQLPass must replace a clear /pwd: value in batch
 * files while keeping each file's encoding. Encryption must decrypt with a fresh instance and
 * reject an empty key.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using valreza.AF.Common.Security;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptedSqlPasswordDecryptsToTheClearPassword()
        {
            string crypted = new SqlEncryption().EncryptPasswordForSql("Geh=eim;1");

            Assert.NotEqual("Geh=eim;1", crypted);
            // The encrypted form must be usable inside a connection string, where ';' separates
            // the settings.
            Assert.DoesNotContain(";", crypted);
            Assert.Equal("Geh=eim;1", SqlPasswordEncrypter.GetPassword(crypted));
        }

        [Fact]
        public void ClearPasswordIsUsedAsItIs()
        {
            // Both decrypting paths must return text that is not in encrypted form unchanged.
            Assert.Equal("plain", SqlPasswordEncrypter.GetPassword("plain"));
            Assert.Equal("plain", new SqlEncryption().DecryptPasswordForSql("plain"));
        }

        [Fact]
        public void AutoEncryptKeepsTheEncodingOfTheBatchFiles()
        {
            // The batch files sit in the parent of the App folder that is passed in, and the test
            // expects that folder to be searched.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "App"));
            string plainBat = Path.Combine(root, "start.bat"), utf8Bat = Path.Combine(root, "utf8.bat");
            File.WriteAllBytes(plainBat, Encoding.GetEncoding("iso-8859-1").GetBytes("@echo off\r\nrem Prüfung\r\nrun.exe /pwd:Geheim1\r\n"));
            File.WriteAllText(utf8Bat, "rem Prüfung /pwd:Geheim1", Encoding.UTF8);

            typeof(SqlPasswordEncrypter).GetMethod("AutoEncryptSQLPass", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { Path.Combine(root, "App"), "Geheim1", "CRYPTED" });

            Assert.Equal(Encoding.GetEncoding("iso-8859-1").GetBytes("@echo off\r\nrem Prüfung\r\nrun.exe /pwd:CRYPTED\r\n"), File.ReadAllBytes(plainBat));
            // File.WriteAllText with Encoding.UTF8 wrote a byte order mark, so the rewritten file
            // must still begin with that preamble.
            Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("rem Prüfung /pwd:CRYPTED")), File.ReadAllBytes(utf8Bat));
            Directory.Delete(root, true);
        }

        [Fact]
        public void EncryptedTextDecryptsWithANewInstanceAndAnEmptyKeyIsRefused()
        {
            string crypted = new Encryption().Encrypt("Passwört");

            Assert.NotEqual("Passwört", crypted);
            Assert.Equal("Passwört", new Encryption().Decrypt(crypted));
            // A key and IV of zero length must fail with a CryptographicException in the
            // constructor.
            Assert.ThrowsAny<CryptographicException>(() => new Encryption(new byte[] { }, new byte[] { }));
        }
    }
}
