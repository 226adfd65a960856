/*
 * Names the invoice subtypes as constants and caches the list of all names on first request.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameSubDoctypeMapper : InternalNameBase
    {
        #region internalNames

        public const string Kostenrechnung = "Kostenrechnung";

        public const string Warenrechnung = "Warenrechnung";

        public const string Speditionsrechnung = "Speditionsrechnung";

        #endregion

        private static readonly List<string> _allInternalNames = new List<string>();

        /// <summary>
        /// Returns the cached list itself. The list is filled through the base class helper only
        /// while it is empty, so an empty result triggers another lookup on the next call.
        /// </summary>
        public static new List<string> GetAllInternalNames()
        {
            if (_allInternalNames.Count == 0)
            {
                List<string> theNames = GetAllInternalNames(typeof(InternalNameSubDoctypeMapper));
                _allInternalNames.AddRange(theNames);
            }
            return _allInternalNames;
        }
    }
}
