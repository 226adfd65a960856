/*
 * Holds process-wide LCID lists: one pair says whether the zip code sits right or left of the
 * city, another whether the receiver block sits right or left, and a third marks which languages
 * are active. Initialize fills the lists from comma-separated strings in a ScriptConfiguration,
 * and the Is* methods answer membership queries against them. All state is static, so every
 * condition in the process shares it. The zip and receiver lists stay null, making their queries
 * return false, until Initialize has parsed a value for them.
 */
using valreza.Recognition.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Helper class to check whether a lcid is right or left from the image
    /// </summary>
    public static class Lcids
    {
        /// <summary>
        /// Stays null until Initialize parses a non-empty setting; each Is* query treats null as an
        /// empty list.
        /// </summary>
        private static int[] zipCodeLeft;
        private static int[] zipCodeRight;

        private static int[] receiverRight;
        private static int[] receiverLeft;

        /// <summary>
        /// Unlike the other lists, this one starts with defaults, which Initialize or the
        /// ActiveLcids setter replace.
        /// </summary>
        private static int[] activeLcids = new int[] { 1031, 1036, 7177, 3081, 2057, 1043, 1045, 2055, 1033 };

        /// <summary>
        /// Gate read by Initialize: while it is true, Initialize leaves every list untouched.
        /// </summary>
        private static bool initialized = false;


        /// <summary>
        /// Check whether the zip code is right or left from the city
        /// </summary>
        public static bool IsRightZip(int lcid)
        {
            // Membership is a linear scan, and an LCID listed twice in the configuration is
            // harmless.
            if (zipCodeRight != null)
            {
                if (zipCodeRight.Contains(lcid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the zip code is right or left from the city
        /// </summary>
        public static bool IsLeftZip(int lcid)
        {
            if (zipCodeLeft != null)
            {
                if (zipCodeLeft.Contains(lcid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the receiver is right or left on the identified image
        /// </summary>
        public static bool IsRightReceiver(int lcid)
        {
            if (receiverRight != null)
            {
                if (receiverRight.Contains(lcid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the receiver is right or left on the identified image
        /// </summary>
        public static bool IsLeftReceiver(int lcid)
        {

            if (receiverLeft != null)
            {
                if (receiverLeft.Contains(lcid))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The configured lcids
        /// By default this contains the lcid "de-DE", "fr-FR", "en-ZA", "en-AU", "en-GB", "nl-NL", "pl-PL", "de-CH", "en-US"
        /// </summary>
        public static int[] ActiveLcids
        {
            // The setter replaces the array reference directly. It bypasses the parsing in
            // Initialize and takes effect even while Initialized is true.
            get { return activeLcids; }
            set { activeLcids = value; }
        }

        /// <summary>
        /// Check whether the language is active or not.
        /// </summary>
        public static bool IsActive(int lcid)
        {
            // A null list, possible after assigning null to ActiveLcids, makes every language
            // inactive.
            if (activeLcids == null)
            {
                return false;
            }
            {
                return activeLcids.Contains(lcid);
            }
        }

        /// <summary>
        /// Already initialized? If yes, configure it again
        /// </summary>
        public static bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        /// <summary>
        /// Initialize the settings
        /// </summary>
        public static void Initialize(ScriptConfiguration configuration)
        {
            // Any exception during parsing is swallowed. Lists already assigned before it keep
            // their new values.
            try
            {
                // Only the Initialized property changes this flag. Once it is true, later calls
                // leave the current lists as they are.
                if (!Initialized)
                {
                    if (configuration != null)
                    {
                        // A null or empty setting leaves the matching list as it was, so a partial
                        // configuration keeps earlier or default values for the other lists.
                        if (!String.IsNullOrEmpty(configuration.ZipCodeRight))
                        {
                            // Example: "10, 20,x" splits into "10", " 20" and "x". Int32.TryParse
                            // accepts the leading space, so the list becomes 10 and 20 and the
                            // unparsable token is dropped. The same steps repeat for each of the
                            // five settings.
                            var tmp = configuration.ZipCodeRight.Split(',');
                            if (tmp != null)
                            {
                                List<int> lcids = new List<int>();
                                foreach (var item in tmp)
                                {
                                    int iCid = 0;
                                    if (Int32.TryParse(item, out iCid))
                                    {
                                        lcids.Add(iCid);
                                    }
                                    // The array is rebuilt from the list after every token, so
                                    // once the loop ends it holds all parsed values. A string with
                                    // no parsable token yields an empty array rather than null.
                                    zipCodeRight = lcids.ToArray();
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(configuration.ZipCodeLeft))
                        {
                            var tmp = configuration.ZipCodeLeft.Split(',');
                            if (tmp != null)
                            {
                                List<int> lcids = new List<int>();
                                foreach (var item in tmp)
                                {
                                    int iCid = 0;
                                    if (Int32.TryParse(item, out iCid))
                                    {
                                        lcids.Add(iCid);
                                    }
                                    zipCodeLeft = lcids.ToArray();
                                }
                            }
                        }

                        // A parsed active list replaces the defaults entirely rather than adding
                        // to them.
                        if (!String.IsNullOrEmpty(configuration.ActiveCountries))
                        {
                            var tmp = configuration.ActiveCountries.Split(',');
                            if (tmp != null)
                            {
                                List<int> lcids = new List<int>();
                                foreach (var item in tmp)
                                {
                                    int iCid = 0;
                                    if (Int32.TryParse(item, out iCid))
                                    {
                                        lcids.Add(iCid);
                                    }
                                    activeLcids = lcids.ToArray();
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(configuration.ReceiverLeft))
                        {
                            var tmp = configuration.ReceiverLeft.Split(',');
                            if (tmp != null)
                            {
                                List<int> lcids = new List<int>();
                                foreach (var item in tmp)
                                {
                                    int iCid = 0;
                                    if (Int32.TryParse(item, out iCid))
                                    {
                                        lcids.Add(iCid);
                                    }
                                    receiverLeft = lcids.ToArray();
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(configuration.ReceiverRight))
                        {
                            var tmp = configuration.ReceiverRight.Split(',');
                            if (tmp != null)
                            {
                                List<int> lcids = new List<int>();
                                foreach (var item in tmp)
                                {
                                    int iCid = 0;
                                    if (Int32.TryParse(item, out iCid))
                                    {
                                        lcids.Add(iCid);
                                    }
                                    receiverRight = lcids.ToArray();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
