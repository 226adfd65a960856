/*
 * Checks the German account verification through its interface: method code "00" accepts a number
 * whose last digit is the Luhn check digit, also with a hyphen before that digit, and gives false
 * for a letter, for code "09" and for code "ZZ".
 */
using Xunit;

namespace valreza.BankAccount.Verification.Tests
{
    public class BankAccountVerificationTests
    {
        private readonly IBankAccountVerification verification = new BankAccountVerification_de();

        [Fact]
        public void Method00ChecksTheLuhnDigit()
        {
            Assert.True(verification.verifyAccount("7992739871-3", "00"));
            Assert.False(verification.verifyAccount("79927398710", "00"));
        }

        [Fact]
        public void BadInputAndUnknownCodesAreInvalid()
        {
            Assert.False(verification.verifyAccount("79927A98713", "00"));
            Assert.False(verification.verifyAccount("79927398713", "09"));
            Assert.False(verification.verifyAccount("79927398713", "ZZ"));
        }
    }
}
