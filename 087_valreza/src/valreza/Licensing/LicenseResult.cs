using System;
using System.Collections.Generic;

namespace valreza.Licensing {
    /// <summary>
    /// Outcome of a licence check: validity, activation and the licence features by name.
    /// </summary>
    [Serializable]
    public class LicenseResult {
        public Dictionary<string, Feature> Features { get; } = new Dictionary<string, Feature>();
        public bool LicenseValid { get; set; }
        public bool LicenseActivationSuccessfull { get; set; }
        public bool NeedsActivation { get; set; }
        public string ReturnMessage { get; set; }
        public string ErrorMessage { get; set; }
        public int NumberOfLicenses { get; set; }
        public string ComputerName { get; set; }
        public string ActivationKey { get; set; }
        public DateTime ValidUntil { get; set; }
        public DateTime IntervalEnd { get; set; }
        public bool IsSalesVersion { get; set; }

        /// <summary>
        /// Feature <paramref name="name"/> is bit <paramref name="id"/> of QLM feature set <paramref name="set"/>.
        /// </summary>
        public void AddFeature(string name, int set, int id) {
            Features[name] = new Feature(name) { Set = set, Id = id };
        }

        /// <summary>
        /// Standard features of a licence that carries no feature list (the licence file): the full version.
        /// </summary>
        public void EnableDefault() {
            Features["Vollversion"].IsActive = true;
        }

        /// <summary>
        /// Sets the document counter (in thousands) into the features Bit1 to Bit12 (see LicCounterBitCalculator).
        /// </summary>
        public void SetCounter(int documentCounterInThousand) {
            bool[] bits = new bool[12];
            LicCounterBitCalculator.GetBitFlags(documentCounterInThousand, out bits[0], out bits[1], out bits[2], out bits[3], out bits[4], out bits[5],
                out bits[6], out bits[7], out bits[8], out bits[9], out bits[10], out bits[11]);
            for (int i = 0; i < bits.Length; i++) {
                Features["Bit" + (i + 1)].IsActive = bits[i];
            }
        }
    }

    [Serializable]
    public class Feature {
        public Feature(string name) {
            Name = name;
        }

        public string Name { get; }
        public int Set { get; set; }
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public bool Active { get { return IsActive; } }
    }
}
