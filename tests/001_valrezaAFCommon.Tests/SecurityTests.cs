using System.Security.Cryptography;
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
            Assert.DoesNotContain(";", crypted);
            Assert.Equal("Geh=eim;1", SqlPasswordEncrypter.GetPassword(crypted));
        }

        [Fact]
        public void ClearPasswordIsUsedAsItIs()
        {
            Assert.Equal("plain", SqlPasswordEncrypter.GetPassword("plain"));
            Assert.Equal("plain", new SqlEncryption().DecryptPasswordForSql("plain"));
        }

        [Fact]
        public void EncryptedTextDecryptsWithANewInstanceAndAnEmptyKeyIsRefused()
        {
            string crypted = new Encryption().Encrypt("Passwört");

            Assert.NotEqual("Passwört", crypted);
            Assert.Equal("Passwört", new Encryption().Decrypt(crypted));
            Assert.ThrowsAny<CryptographicException>(() => new Encryption(new byte[] { }, new byte[] { }));
        }
    }
}
