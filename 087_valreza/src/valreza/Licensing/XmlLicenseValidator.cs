/*
 * Writes and reads CaptureThis licence files as encrypted XML instead of asking QLM. CreateFile
 * builds a fully enabled LicenseResult, writes the document counter, dates and computer name, and
 * encrypts them with the cipher from LicEncryptionCore. ValidateLicense decrypts the same file,
 * rebuilds the result from LicenseResultFactory, and rejects a file for another computer or past
 * its end date. Both methods share the FileName property, so CreateFile also points later
 * validation at the file it wrote. A successful validation renames the file, so unless the rename
 * fails, each file is accepted once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Security;
using valreza.AF.Common.Serialization;
using System.Diagnostics;

namespace valreza.Licensing {
    public sealed class XmlLicenseValidator : ILicenseValidator {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlLicenseValidator));

        /// <summary>
        /// Gibt da genutzte Dateinam zurück. Wen noch nicht nichts drin steht
        /// wird er in diesem Methoden-AufRuf erstellt.
        /// </summary>
        public string FileName {
            // A blank name falls back to captureThis.lic, a relative path resolved against the
            // current working directory, so the getter never returns blank.
            get {
                if (string.IsNullOrWhiteSpace(_fileName)) {
                    _fileName = @"captureThis.lic";
                }
                return _fileName;
            }
            set { _fileName = value; }
        }
        private string _fileName;

        /// <summary>
        /// Selects binary serialization of the whole LicenseResult in both methods. It starts false
        /// and nothing in this class changes it, so the encrypted XML path is the one that runs.
        /// </summary>
        private bool _useBIN = false;

        public LicenseResult CreateFile(string targetFile, string computerName, int documentCounterInThousand, DateTime validUntil, DateTime intervalEnd) {
            LicenseResult licResult = QLM.LicenseResultFactory.CreateEmptyLicenseResult();

            // The end date must lie more than a day ahead: with the clock at noon, tomorrow at
            // 11:00 is rejected. The message is stored on the result before throwing, but that
            // result is not returned.
            if (validUntil < DateTime.Now.AddDays(1))
            {
                licResult.ErrorMessage = string.Format("Valid until must be at least one day in future: {0}", validUntil);
                throw new OperationCanceledException(licResult.ErrorMessage);
            }

            licResult.ComputerName = computerName;

            // These calls set the features and counter of the returned result. The file itself
            // stores only the counter, and ValidateLicense repeats both calls to rebuild the same
            // state.
            licResult.EnableDefault();
            licResult.SetCounter(documentCounterInThousand);

            licResult.ActivationKey = @"By File";
            licResult.ReturnMessage = string.Empty;
            licResult.ErrorMessage = string.Empty;
            licResult.NeedsActivation = false;
            licResult.NumberOfLicenses = 1;
            licResult.LicenseValid = true;
            licResult.LicenseActivationSuccessfull = true;
            licResult.ValidUntil = validUntil;
            licResult.IntervalEnd = intervalEnd;
            licResult.IsSalesVersion = false;

            var enc = LicEncryptionCore();

            // Wildcards and spaces become underscores, and double underscores are collapsed in a
            // single pass. "my lic*.lic" becomes "my_lic_.lic", and "a  b" becomes "a__b" and then
            // "a_b". A null targetFile leaves FileName at the captureThis.lic default.
            FileName = targetFile?.Replace("*", "_")?.Replace("?", "_").Replace(" ", "_").Replace("__", "_");
            // An existing file is deleted first, so an older licence of that name is lost even if
            // writing fails afterwards.
            if (File.Exists(FileName)) {
                File.Delete(FileName);
            }
            if (_useBIN) {
                BinarySerializer.Serialize(licResult, FileName);
            } else {
                // LCID 1031 (German, Germany) is used both for writing and for parsing the dates,
                // so they round-trip regardless of the machine's culture.
                CultureInfo cultureInfo = new CultureInfo(1031);
                var lic = new XDocument(); //root
                var lData = new XElement("LicenseData");
                lic.Add(lData);
                // Only these four values are stored. Values such as NumberOfLicenses or
                // IsSalesVersion are set by ValidateLicense, not read from the file.
                lData.Add(new XElement("DocumentCounter") { Value = documentCounterInThousand.ToString() });
                lData.Add(new XElement("ValidUntil") { Value = validUntil.ToString(cultureInfo) });
                lData.Add(new XElement("IntervalEnd") { Value = intervalEnd.ToString(cultureInfo) });
                lData.Add(new XElement("ComputerName") { Value = computerName });
                string plainText = lic.ToString();

                string encrypted = enc.Encrypt(plainText);
                File.WriteAllText(FileName, encrypted);
            }
            licResult.ReturnMessage = string.Format("Datei {0} für '{1}' wurde erstellt ({2}T-Dokumente Interval: {3} - Gültig bis {4})",
                new object[] { FileName, computerName, documentCounterInThousand, intervalEnd.ToShortDateString(), validUntil.ToShortDateString() });

            // Under a debugger, the new file is read straight back through ValidateLicense with a
            // throwaway result. This exercises decryption and the checks, and on success renames
            // the file like any validation.
            if (Debugger.IsAttached) {
                var result = new LicenseResult();
                ValidateLicense(computerName, ref result, "", "");
            }

            return licResult;
        }

        /// <summary>
        /// The key arguments are ignored; only FileName, the local computer name and the clock
        /// decide the result. licenseResult is replaced by a new object, so a caller holding the
        /// old reference does not see the outcome. Every failure throws OperationCanceledException
        /// or a parsing exception instead of returning false.
        /// </summary>
        public bool ValidateLicense(string localComputerName, ref LicenseResult licenseResult, string activationKeyToValidate, string computerKeyToValidate) {
            if (string.IsNullOrWhiteSpace(FileName)) {
                throw new OperationCanceledException("Set Property: " + this.GetType().FullName + ".FileName first");
            }
            string filePath = FileName;
            if (!File.Exists(filePath)) {
                throw new OperationCanceledException("Lizenzdatei " + filePath + " nicht gefunden!");
            }

            if (_useBIN) {
                licenseResult = BinarySerializer.Deserialize<LicenseResult>(filePath);
                return licenseResult.LicenseActivationSuccessfull;
            } else {
                var enc = LicEncryptionCore();
                CultureInfo cultureInfo = new CultureInfo(1031);
                var lic = File.ReadAllText(filePath);
                string decrypted = enc.Decrypt(lic);
                XDocument licData = XDocument.Parse(decrypted);
                XElement licRoot = licData.Element("LicenseData");
                licenseResult = QLM.LicenseResultFactory.CreateEmptyLicenseResult();
                licenseResult.EnableDefault();
                // A missing element throws NullReferenceException, and a malformed number or date
                // throws FormatException.
                int xCounter = int.Parse(licRoot.Element("DocumentCounter").Value);
                licenseResult.SetCounter(xCounter);
                licenseResult.IsSalesVersion = true;
                licenseResult.ComputerName = licRoot.Element("ComputerName").Value.Trim();
                licenseResult.IntervalEnd = DateTime.Parse(licRoot.Element("IntervalEnd").Value, cultureInfo);
                licenseResult.ValidUntil = DateTime.Parse(licRoot.Element("ValidUntil").Value, cultureInfo);
                // Comparison ignores case, and only the stored name is trimmed: a stored " PC01 "
                // matches a local "pc01".
                if (!string.Equals(licenseResult.ComputerName, localComputerName, StringComparison.InvariantCultureIgnoreCase)) {
                    throw new OperationCanceledException("The License-File " + filePath + " is not for this Computer '" + localComputerName + "' (Expected in LIC: '" + licenseResult.ComputerName + "')");
                }

                // Unlike CreateFile there is no one-day margin here: the file is accepted up to
                // the exact ValidUntil moment.
                if (licenseResult.ValidUntil < DateTime.Now) {
                    throw new OperationCanceledException(string.Format("License-File was only valid until: {0}", licenseResult.ValidUntil));
                }

                licenseResult.ReturnMessage = string.Empty;
                licenseResult.ErrorMessage = string.Empty;
                licenseResult.NeedsActivation = false;
                licenseResult.NumberOfLicenses = 1;
                licenseResult.LicenseValid = true;
                licenseResult.LicenseActivationSuccessfull = true;

                try {
                    // After success, captureThis.lic becomes captureThis.lic-processed, so the
                    // next call finds no file and throws. A failed rename is only logged, and the
                    // licence still counts as valid.
                    File.Move(filePath, Path.ChangeExtension(filePath, @"lic-processed"));
                } catch (Exception ex) {
                    _log.Error(ex);
                }
                return licenseResult.LicenseActivationSuccessfull;
            }
        }

        /// <summary>
        /// CreateFile and ValidateLicense both take a new Encryption from here, so changing its
        /// parameters makes previously written files unreadable.
        /// </summary>
        private static Encryption LicEncryptionCore() {
            var tripleDesKeyArray = new byte[] { };
            var vectorArray = new byte[] { };
            var enc = new Encryption(tripleDesKeyArray, vectorArray);
            return enc;
        }
    }
}
