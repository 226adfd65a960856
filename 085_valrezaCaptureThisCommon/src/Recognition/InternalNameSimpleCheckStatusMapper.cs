/*
 * Simple check status values and helpers that rank them. Both GetWorst overloads scan the order
 * NOK, EMPTY, "?", OK, so a state earlier in that order counts as worse and wins. IsOK and IsNOK
 * map a status to true, false or null.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameSimpleCheckStatusMapper : InternalNameBase
    {
        #region internalNames

        /// <summary>
        /// Nicht OK
        /// </summary>
        public const string NOK = "NOK";

        /// <summary>
        /// Im Zweifelsfall nicht OK... Das soll z.B. bei der Validity wichtig sein
        /// </summary>
        [System.Obsolete("Wird noch nicht verwendet - Bitte mit Anna und Peter besprechen wenn dies mal relevant sein sollte")]
        public const string OKorNOK = "?";

        public const string OK = "OK";

        public const string EMPTY = "";

        #endregion

        /// <summary>
        /// Evaluiert die ValueRows und gibt die "Schlechteste" zurück
        /// Früher = Schlechter
        /// </summary>
        public static IValueRow GetWorst(ICollection<IValueRow> valueRows)
        {
            if (valueRows.Any())
            {
                string[] statesToCheckFromBadToGood = StatesToCheckFromBadToGood();
                foreach (string stateToCheck in statesToCheckFromBadToGood)
                {
                    IValueRow results = valueRows.FirstOrDefault(x => x.Key == stateToCheck);
                    if (results != null)
                        return results;
                }
            }
            return null;
        }

        /// <summary>
        /// Evaluiert die ValueRows und gibt die "Schlechteste" zurück
        /// Früher = Schlechter
        /// </summary>
        public static string GetWorst(ICollection<string> states)
        {
            string worst = InternalNameSimpleCheckStatusMapper.EMPTY;
            string[] statesToCheckFromBadToGood = StatesToCheckFromBadToGood();
            foreach (string state in statesToCheckFromBadToGood)
            {
                if (states.Contains(state))
                    return state;
            }
            return worst;
        }

        private static string[] StatesToCheckFromBadToGood()
        {
            return new string[] { InternalNameSimpleCheckStatusMapper.NOK, InternalNameSimpleCheckStatusMapper.EMPTY, InternalNameSimpleCheckStatusMapper.OKorNOK, InternalNameSimpleCheckStatusMapper.OK };
        }

        public static bool? IsOK(string value)
        {
            if (value == OK)
                return true;
            else if (value == NOK)
                return false;
            else
                return null;
        }

        /// <summary>
        /// OK and "?" both give false; null, blank and unknown text give null.
        /// </summary>
        public static bool? IsNOK(string value)
        {
            if (value == NOK)
            {
                return true;
            }

            if (IsOK(value) == true)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(value) || value == EMPTY)
                return null;// EMPTY
            if (value == OKorNOK)
                return false;
            return null;
        }
    }
}
