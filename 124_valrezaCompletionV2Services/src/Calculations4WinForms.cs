using System.Windows.Forms;

namespace valreza.CompletionV2.Services
{
    public static class Calculations4WinForms
    {
        public const string DecimalFormat = "0.00";

        /// <summary>
        /// Solves the text in textbox and returns decimal? for the result and ErrorProvider1.SetError() - in case of parsing errors the error provider is used
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="errorProvider1"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static decimal? SolveText(this TextBox textBox, ErrorProvider errorProvider1, int decimals = 2)
        {
            string errMessage;
            // An empty errMessage clears any earlier error shown on the textbox.
            var result = Calculations.SolveText(textBox.Text, out errMessage, decimals);

            // When no error provider is given, the error text is discarded and only the null
            // result signals failure.
            if (errorProvider1 != null)
            {
                errorProvider1.SetError(textBox, errMessage); //does not need to be null
            }

            return result;
        }
    }
}
