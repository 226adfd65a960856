using valreza.CaptureThis.Common.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Validation.Core
{
    /// <summary>
    /// Finds the single subset of line item amounts whose sum matches a total within a tolerance.
    /// It returns null when no subset fits, when more than one fits, or when the time or depth
    /// limit is hit.
    /// </summary>
    public class LineItemSumCalculator
    {
        /// <summary>
        /// Caps the recursion depth in GetAmountList. Deeper searches are treated like a timeout
        /// and give null.
        /// </summary>
        private const int maxRecursiveCounter = 10;
        private StopwatchWithTimeout _watch;

        /// <summary>
        /// liefert die auf den amount aufsummierbare Zahlenliste aus der Kolonne columnAmounts; ist der
        /// Amount nicht übereinstimmend mit der Liste, wird dies mit der Null-Liste quittiert; ist der amount
        /// nicht besetzt, wird ebenfalls die Null-Liste zurückgegeben; überschreitet die Berechnung
        /// maxMilliseconds, wird ebenfalls die Null-Liste zurückgegeben;
        /// </summary>
        /// <param name="columnAmounts">Positionsliste der zu summierenden Beträge</param>
        /// <param name="amount">gesamtsummen Betrag</param>
        /// <param name="tolerance">Toleranz für die Abweichung zwischen columnAmounts und amount</param>
        /// <param name="maxMilliseconds">maximal erlaubte Rechenzeit, bevor die Rechnung abgebrochen wird</param>
        /// <returns><code>null</code>: negativ <code>List</code>: alle Beträge, die zum Ergebnis gehören</returns>
        public List<decimal> CheckPossibleSums(List<decimal?> columnAmounts, decimal? amount, decimal tolerance = 0.01M, int maxMilliseconds = 60000)
        {
            if (amount == null)
            {
                return null;
            }

            // Zero or a negative value would switch off the time check, so the 60 second default
            // is used instead.
            if (maxMilliseconds <= 0)
            {   // wenn der Zeitparameter ausgehebelt wird, wird der Defaultwert gesetzt
                maxMilliseconds = 60000;
            }

            try
            {
                _watch = new StopwatchWithTimeout(maxMilliseconds);
                _watch.Start();

                List<decimal> excludedColumnAmounts = new List<decimal>();
                List<decimal> eligibleColumnAmounts = new List<decimal>();

                bool hasNegativeAmounts = false;

                // eliminiere alle Einzelbeträge aus der Liste, deren Aufsummierung eine
                // deutliche Überschreitung der amount darstellt;

                // filtert die tatsächlich zur Berechnung beitragenden Summanden
                foreach (decimal? columnAmount in columnAmounts)
                {
                    if (columnAmount == null)
                    {
                        continue;
                    }

                    // With any negative amount, the pruning of values larger than the total is
                    // skipped, because a negative entry can bring the sum back down.
                    if (columnAmount < 0)
                    {
                        hasNegativeAmounts = true;
                    }

                    eligibleColumnAmounts.Add((decimal)columnAmount);
                }

                if (hasNegativeAmounts)
                {
                    // Rejects the list when a negative amount, taken as a magnitude, can be built
                    // from the positive amounts, or the other way round. The search is exact, with
                    // tolerance 0.
                    if (!NegativeValuesOk(eligibleColumnAmounts))
                    {
                        return null;
                    }
                }
                else
                {
                    // ermittelt die aus den Teilsummen auszuschließenden Werte
                    foreach (decimal? columnAmount in columnAmounts)
                    {
                        // Example: total 100, tolerance 0.01. The value 100.02 is dropped, and
                        // 100.01 is kept.
                        if (columnAmount != null && (columnAmount - tolerance) > amount)
                        {
                            excludedColumnAmounts.Add((decimal)columnAmount);
                        }
                    }

                    // entfernt die Auszuschließenden aus den tatsächlich verwendeten Summanden
                    foreach (decimal amountExcl in excludedColumnAmounts)
                    {
                        // List.Remove deletes only the first match, but each duplicate was also
                        // added to the exclusion list, so all copies go.
                        eligibleColumnAmounts.Remove(amountExcl);
                    }
                }

                if (hasNegativeAmounts)
                {
                    var eligiblePositiveAmounts = eligibleColumnAmounts.Where(v => v > 0).ToList();
                    // Only positive amounts can raise the sum, so if even all of them together
                    // fall short of the total, no subset can reach it.
                    if (eligiblePositiveAmounts.Sum() + tolerance < amount)
                    {
                        return null;
                    }
                }
                else
                {
                    if (eligibleColumnAmounts.Sum() + tolerance < amount)
                    {
                        return null;
                    }
                }

                // When every eligible amount together already fits, the whole list is returned
                // without searching for a smaller subset.
                if (Math.Abs(eligibleColumnAmounts.Sum() - amount.Value) <= tolerance)
                {   // wenn die Standardsumme bereits die gewünschten Bedingungen erfüllt
                    // soll schnell die Erlösliste geliefert werden
                    return eligibleColumnAmounts;
                }

                // Laufzeitprüfung
                _watch.Stop();

                if (_watch.ElapsedMilliseconds > maxMilliseconds && maxMilliseconds > 0)
                {   // Zeitüberschreitung ausgelöst, da die Standardsummenberechnung
                    // die Rechenzeit schon überschritten hat
                    return null;
                }
                _watch.Start();

                var addListRec = new List<decimal>();
                decimal remAmount = default(decimal);
                List<decimal> sumList = null;
                bool sLGefunden = false;
                bool timeElapsed = false; // Zeitmerker

                // Each amount in turn is taken as a member of the subset and removed first. The
                // recursion then searches only the amounts after it, so each subset is tried only
                // once.
                while (eligibleColumnAmounts.Count > 0)
                {
                    decimal checkAmount = eligibleColumnAmounts[0];
                    eligibleColumnAmounts.Remove(checkAmount);
                    remAmount = amount.Value - checkAmount;

                    if (Math.Abs(remAmount) <= tolerance)
                    {
                        // der Einzelbetrag ergibt bereits die Summe
                        if (eligibleColumnAmounts.Contains(checkAmount))
                        {   // kommt der Betrag mehrfach vor, ist das Ergebnis nicht eindeutig
                            return null;
                        }

                        return new List<decimal>() { checkAmount };
                    }

                    addListRec = GetAmountList(eligibleColumnAmounts, remAmount, tolerance, hasNegativeAmounts, _watch, maxMilliseconds, ref timeElapsed, 0);

                    if (timeElapsed)
                    {
                        return null;
                    }

                    if (addListRec != null)
                    {
                        // A second subset that fits makes the result ambiguous, so null is
                        // returned rather than guessing between them.
                        if (sLGefunden)
                        {
                            return null;
                        }

                        sLGefunden = true;
                        sumList = addListRec;
                        sumList.Add(checkAmount);
                    }
                }

                return sumList;
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        /// <summary>
        /// Also throws TimeoutException through _watch, and CheckPossibleSums catches it as a null
        /// result.
        /// </summary>
        private bool NegativeValuesOk(List<decimal> amounts)
        {
            _watch.TimeoutReached(true);
            // For each negative amount find positive with same amount
            var negativeAmounts = amounts.Where(v => v < 0).Select(v => Math.Abs(v)).ToList();
            var positiveAmounts = amounts.Where(v => v > 0).ToList();
            foreach (decimal checkAmount in negativeAmounts)
            {
                if (HasSum(positiveAmounts, checkAmount, 0))
                {
                    return false;
                }
            }
            foreach (decimal checkAmount in positiveAmounts)
            {
                if (HasSum(negativeAmounts, checkAmount, 0))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when some subset of the amounts sums to the given amount within the
        /// tolerance. Unlike GetAmountList, it stops at the first match and has no depth limit,
        /// only the timeout.
        /// </summary>
        private bool HasSum(IEnumerable<decimal> columnAmounts, decimal amount, decimal tolerance)
        {
            _watch.TimeoutReached(true);
            List<decimal> excludedColumnAmounts = new List<decimal>();
            List<decimal> eligibleColumnAmounts = new List<decimal>();
            decimal remAmount;

            // Filter eligible Amounts
            foreach (decimal columnAmount in columnAmounts)
            {
                eligibleColumnAmounts.Add(columnAmount);
            }

            // eliminiere alle Einzelbeträge aus der Liste, deren eigene Beträge größer sind, als die
            // geamte Summe;

            // ermittelt die aus den Teilsummen auszuschließenden Werte
            foreach (decimal columnAmount in columnAmounts)
            {
                if (columnAmount - tolerance > amount)
                    excludedColumnAmounts.Add(columnAmount);
            }

            // entfernt die Auszuschließenden aus den tatsächlich verwendeten Summanden
            foreach (decimal amountExcl in excludedColumnAmounts)
            {
                eligibleColumnAmounts.Remove(amountExcl);
            }

            if (eligibleColumnAmounts.Sum() + tolerance < amount)
            {
                return false;
            }

            if (Math.Abs(eligibleColumnAmounts.Sum() - amount) <= tolerance)
            {   // wenn die Standardsumme bereits die gewünschten Bedingungen erfüllt
                // soll schnell die Erlösliste geliefert werden
                return true;
            }

            while (eligibleColumnAmounts.Count > 0)
            {
                decimal checkAmount = eligibleColumnAmounts[0];
                eligibleColumnAmounts.Remove(checkAmount);
                remAmount = amount - checkAmount;

                if (Math.Abs(remAmount) <= tolerance)
                {
                    return true;
                }

                bool hasChildSum = HasSum(eligibleColumnAmounts, remAmount, tolerance);

                //If any child has the remaining amount
                if (hasChildSum)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the unique subset that sums to the amount, or null. timeElapsed is set on
        /// timeout or when the depth limit is passed, so the callers can stop at once.
        /// </summary>
        private List<decimal> GetAmountList(List<decimal> columnAmounts, decimal amount, decimal tolerance, bool hasNegativeAmounts, Stopwatch watch, int maxMilliseconds, ref bool timeElapsed, int currentRecursiveCounter)
        {
            _watch.TimeoutReached(true);
            watch.Stop();

            //track laufzeit und Abbruch wenn zu lange dauert
            if (watch.ElapsedMilliseconds > maxMilliseconds && maxMilliseconds > 0 || currentRecursiveCounter > maxRecursiveCounter)
            {
                timeElapsed = true;
                return null;
            }

            watch.Start();

            if (columnAmounts.Count == 0)
                return null;

            List<decimal> excludedColumnAmounts = new List<decimal>();
            List<decimal> eligibleColumnAmounts = new List<decimal>();

            //Liste für alle verwertbaren Positonswerte;
            foreach (decimal columnAmount in columnAmounts)
            {
                eligibleColumnAmounts.Add(columnAmount);
            }

            if (!hasNegativeAmounts)
            {
                // eliminiere alle Einzelbeträge aus der Liste, deren eigene Beträge größer sind, als die
                // geamte Summe;

                // ermittelt die aus den Teilsummen auszuschließenden Werte
                foreach (decimal columnAmount in columnAmounts)
                {
                    if (columnAmount - tolerance > amount)
                        excludedColumnAmounts.Add(columnAmount);
                }

                // entfernt die Auszuschließenden aus den tatsächlich verwendeten Summanden
                foreach (decimal amountExcl in excludedColumnAmounts)
                {
                    eligibleColumnAmounts.Remove(amountExcl);
                }
            }

            if (hasNegativeAmounts)
            {
                var eligiblePositiveAmounts = eligibleColumnAmounts.Where(v => v > 0).ToList();
                if (eligiblePositiveAmounts.Sum() + tolerance < amount)
                {
                    return null;
                }
            }
            else
            {
                if (eligibleColumnAmounts.Sum() + tolerance < amount)
                {
                    return null;
                }
            }

            if (Math.Abs(eligibleColumnAmounts.Sum() - amount) <= tolerance)
            {   // wenn die Standardsumme bereits die gewünschten Bedingungen erfüllt
                // soll schnell die Erlösliste geliefert werden
                return eligibleColumnAmounts;
            }

            List<decimal> addList = new List<decimal>();
            List<decimal> sumList = null;
            decimal remAmount = default(decimal);
            bool sLGefunden = false;

            while (eligibleColumnAmounts.Count > 0)
            {
                decimal checkAmount = eligibleColumnAmounts[0];
                eligibleColumnAmounts.Remove(checkAmount);
                remAmount = amount - checkAmount;

                if (Math.Abs(remAmount) <= tolerance)
                {
                    // Unlike the top level, a matching single amount is returned here without
                    // checking for duplicates.
                    return new List<decimal>() { checkAmount };
                }

                addList = GetAmountList(eligibleColumnAmounts, remAmount, tolerance, hasNegativeAmounts, watch, maxMilliseconds, ref timeElapsed, currentRecursiveCounter + 1);

                if (timeElapsed)
                {
                    return null;
                }

                if (addList != null)
                {
                    if (sLGefunden)
                    {
                        return null;
                    }

                    sLGefunden = true;
                    sumList = addList;
                    sumList.Add(checkAmount);
                }
            }

            return sumList;
        }
    }
}
