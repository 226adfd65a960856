/*
 * Checks that methods 02, 04 and 07 accept numbers whose check digit must be 0 because their sum
 * divides by eleven, and that method 63 answers false for a letter.
 */
using Xunit;

namespace valreza.BankAccount.Verification.Tests
{
    public class CheckDigitMethodsTests
    {
        private readonly IBankAccountVerification verification = new BankAccountVerification_de();

        [Fact]
        public void ModulusElevenMethodsTakeCheckDigitZeroWhenTheSumDividesByEleven()
        {
            Assert.True(verification.verifyAccount("1000000130", "02"));
            Assert.True(verification.verifyAccount("1000000090", "04"));
            Assert.True(verification.verifyAccount("1000000060", "07"));
        }

        [Fact]
        public void Method63RejectsALetterInsteadOfThrowing()
        {
            // A letter must give false rather than let an exception escape verifyAccount.
            Assert.False(verification.verifyAccount("01234A6700", "63"));
        }
    }
}
