/*
 * Scores how closely a candidate vehicle description matches an original one. MatchGlasVehicles
 * first checks that the manufacturers agree, either directly or through a caller-supplied alias
 * map, and only then compares the type strings. Both type strings are upper-cased, split on spaces
 * into terms of at least config.TypeMatchingMinCharacterCount characters, and fuzzily
 * de-duplicated. The score is the largest number of candidate terms found among the original's
 * terms.
 */
namespace Garsatix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    using valreza.Learning.Domain;

    public class VehicleRanking
    {
        /// <summary>
        /// Keys are subtype spellings on the candidate side and values are the matching spellings
        /// on the original side; MatchGlasType and MatchListContains treat a key and its value as
        /// equal.
        /// </summary>
        private Dictionary<string, string> typeMatchLookup;

        /// <summary>
        /// Only its values are read, as extra whole terms searched for in the original type string.
        /// </summary>
        private Dictionary<string, string> equipMatchLookup;

        public VehicleRanking()
        {
            this.typeMatchLookup = new Dictionary<string, string>();
            this.equipMatchLookup = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns 0 when the manufacturers differ, otherwise the best type score over
        /// toMatchTypes; the manufacturer score gates the result but is not added to it. Example
        /// with a minimum of 3: "GOLF VARIANT" gives GOLF and VARIANT, "GOLF(1K) TDI" gives GOLF
        /// and TDI, so the result is 1. originalType and every candidate type must be non-null.
        /// </summary>
        public decimal MatchGlasVehicles(string originalManufacturer, string toMatchManufacturer, 
            string originalType, List<string> toMatchTypes, Dictionary<string, string> lookup, VotingConfig config)
        {
            decimal result = 0;

            decimal resultLocal = this.MatchGlasManufacturer(originalManufacturer, toMatchManufacturer, lookup);

            if (resultLocal > 0)
            {
                List<decimal> results = new List<decimal>();

                List<string> termsMatching = this.DetermineTermsMatching(originalType.ToUpper(), config);
                foreach (string toMatchType in toMatchTypes)
                {
                    List<string> termsToMatch = this.DetermineTermsToMatch(toMatchType.ToUpper(), config);
                    results.Add(this.MatchGlasType(termsToMatch, termsMatching, config));
                }

                // An empty toMatchTypes leaves results empty, and Max would throw on it, so the
                // result stays 0.
                if (results.Count > 0)
                    result += results.Max();
            }

            return result;
        }

        private List<string> DetermineTermsToMatch(string baseTerm, VotingConfig config)
        {
            List<string> list = new List<string>();

            if (this.typeMatchLookup.Count > 0)
            {
                foreach (string subtype in this.typeMatchLookup.Keys)
                {
                    if (baseTerm.Contains(subtype))
                        list.Add(subtype);
                }
            }

            // Splitting on single spaces means double spaces yield empty terms, which only a
            // minimum of zero lets through.
            string[] parameters = baseTerm.Split(' ');
            foreach (string parameter in parameters)
            {
                // Only the candidate side drops a parenthesised suffix, so an original term
                // "GOLF(1K)" never equals a candidate "GOLF".
                string parameterProper = this.RemoveAdditionalInfo(parameter);

                if (parameterProper.Length >= config.TypeMatchingMinCharacterCount)
                {
                    if (!this.MatchListContains(list, parameterProper))
                        list.Add(parameterProper);
                }
            }

            return list;
        }

        private string RemoveAdditionalInfo(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                int idx = input.IndexOf('(');
                // Requiring idx > 0 leaves a term that starts with "(" unchanged instead of
                // cutting it to an empty string.
                if (idx > 0)
                    return input.Substring(0, idx);
            }
            return input;
        }

        private List<string> DetermineTermsMatching(string baseTerm, VotingConfig config)
        {
            List<string> list = new List<string>();

            string value;

            if (this.typeMatchLookup.Count > 0)
            {
                foreach (string subtype in this.typeMatchLookup.Values)
                {
                    value = subtype;
                    if (baseTerm.Contains(value))
                        list.Add(value);
                }
            }

            if (this.equipMatchLookup.Count > 0)
            {
                foreach (string subtype in this.equipMatchLookup.Values)
                {
                    value = subtype;
                    if (baseTerm.Contains(value) && !this.MatchListContains(list, value))
                        list.Add(value);
                }
            }

            string[] parameters = baseTerm.Split(' ');
            foreach (string parameter in parameters)
            {
                if (parameter.Length >= config.TypeMatchingMinCharacterCount)
                {
                    if (!this.MatchListContains(list, parameter))
                        list.Add(parameter);
                }
            }

            return list;
        }

        /// <summary>
        /// Scores 1 for names equal ignoring case, or when lookup maps the upper-cased original to
        /// the upper-cased candidate. The check runs in one direction only, so lookup must hold
        /// upper-case entries. A null or empty name gives 0.
        /// </summary>
        private decimal MatchGlasManufacturer(string originalManufacturer, string toMatchManufacturer, 
            Dictionary<string, string> lookup)
        {
            decimal result = 0;

            if (!string.IsNullOrEmpty(originalManufacturer) && !string.IsNullOrEmpty(toMatchManufacturer))
            {
                string manu = originalManufacturer.ToUpper();
                string toMatchManu = toMatchManufacturer.ToUpper();

                if (manu.Equals(toMatchManu))
                    result += 1;
                else if(lookup.ContainsKey(manu) && lookup[manu].Equals(toMatchManu))
                    result += 1;
            }

            return result;
        }

        /// <summary>
        /// Counts candidate terms that appear among the original terms by exact equality, either
        /// directly or through typeMatchLookup. Null lists give 0.
        /// </summary>
        private decimal MatchGlasType(List<string> toMatchElems, List<string> matchElems, VotingConfig config)
        {
            decimal result = 0;

            if (toMatchElems != null && matchElems != null)
            {
                bool match;
                foreach (var elem in toMatchElems)
                {
                    match = false;
                    if (elem.Length >= config.TypeMatchingMinCharacterCount)
                    {
                        if (matchElems.Contains(elem))
                            match = true;
                        else if (this.typeMatchLookup.ContainsKey(elem))
                        {
                            if (matchElems.Contains(this.typeMatchLookup[elem]))
                                match = true;
                        }
                    }

                    if (match)
                        result += 1;
                }
            }

            return result;
        }

        private List<string> DetermineTermsMatchingGlass(string baseTerm)
        {
            List<string> list = new List<string>();

            if (this.typeMatchLookup.Count > 0)
            {
                foreach (string subtype in this.typeMatchLookup.Values)
                {
                    if (baseTerm.Contains(subtype))
                        list.Add(subtype);
                }
            }

            string[] parameters = baseTerm.Split(' ');

            foreach (string parameter in parameters)
            {
                if (!this.MatchListContains(list, parameter))
                    list.Add(parameter);
            }

            return list;
        }

        /// <summary>
        /// Treats an item as already present when it and any listed term contain one another in
        /// either direction, or when a listed term maps to it in typeMatchLookup. With GOLF already
        /// listed, both GOLFPLUS and GO are skipped.
        /// </summary>
        private bool MatchListContains(List<string> list, string item)
        {
            bool result = false;
            foreach (var test in list)
            {
                if (test.Contains(item) || test.Equals(item) || item.Contains(test))
                    return true;

                if (this.typeMatchLookup.ContainsKey(test))
                {
                    if (this.typeMatchLookup[test].Equals(item))
                        return true;
                }
            }
            return result;
        }
    }
}
