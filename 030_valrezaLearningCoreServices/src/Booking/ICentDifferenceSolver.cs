/*
 * Two SolveDifference overloads take a LineItemDataTable and a decimal limit and return a bool;
 * one also outputs a message with its parameters.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Core.Services.Booking
{
    public interface ICentDifferenceSolver
    {
        bool SolveDifference(LineItemDataTable table, decimal maxAmountDiffToSolve, out string message, out string[] messageParameter);

        bool SolveDifference(LineItemDataTable table, decimal maxAmountDiffToSolve);
    }
}
