/*
 * Prepares keyword text for comparison according to the matching parameters. When the parameters
 * are exactly of type DmsParametersV2, configured characters are trimmed from the end of the text
 * and, if IgnoreCase is set, the text is lowercased. Null parameters or any other parameter type
 * return the text unchanged.
 */
using System;

namespace valreza.VectorFingerprints.Services.Normalizing
{
    public static class Normalizer
    {
        #region public methods

        public static string NormalizeKeyword(string originalText, CaptureThis.Common.Fingerprints.IDmsParameters param)
        {
            var ret = originalText;
            if (param != null)
            {
                // GetType equality matches only the exact class, so a subclass of DmsParametersV2
                // gets no normalization here.
                if(param.GetType() == typeof(CaptureThis.Common.Fingerprints.DmsParametersV2))
                {
                    var v2 = ((CaptureThis.Common.Fingerprints.DmsParametersV2)param);
                    if (v2.RemoveAtEnd)
                        ret = RemoveAtEnd(ret, v2.ItemsToRemoveAtEnd);
                    if (v2.IgnoreCase)
                    {
                        // ToLower uses the current culture, so the result can differ between
                        // machines with different culture settings.
                        ret = ret.ToLower();
                    }
                }
                if (param.GetType() == typeof(CaptureThis.Common.Fingerprints.DmsParametersV2))
                {
                    var v2 = ((CaptureThis.Common.Fingerprints.DmsParametersV2)param);
                    if (v2.RemoveAtEnd)
                        ret = RemoveAtEnd(ret, v2.ItemsToRemoveAtEnd);
                    if (v2.IgnoreCase)
                    {
                        ret = ret.ToLower();
                    }
                }
            }

            return ret;
        }

        #endregion

        #region private methods

        /// <summary>
        /// TrimEnd keeps removing trailing characters while they appear in the array: "Total.:"
        /// with '.' and ':' becomes "Total". A null or empty array makes TrimEnd remove trailing
        /// whitespace instead.
        /// </summary>
        private static string RemoveAtEnd(string original, char[] toRemove)
        {
            var ret = original;
            return ret.TrimEnd(toRemove);
        }

        private static bool EndsWith(string original, char[] characters)
        {
            foreach (var character in characters)
            {
                if (original.EndsWith(character.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
