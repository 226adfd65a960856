/*
 * Classifies the machine the process runs on by its name, for debug-only behaviour such as
 * breaking into the debugger and choosing a debug folder. A static table maps known machine names
 * to roles of the flags enum. The static constructor fills that table, then reads optional
 * Key/Value overrides from a CSV file that preset the cached answers. Each role check computes one
 * nullable bool on first use and returns it from then on, and the checks call one another:
 * IsValrezaPC asks the test, demo, developer, supporter and server checks, IsTestPC asks
 * IsDeveloperPC, and IsDemoPC asks IsTestPC. IsCurrentPc instead matches names by prefix and tests
 * role bits, with its own cache per role.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Helpers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// The debugger steps over every member of this class, so stepping through a caller does not
    /// enter these checks.
    /// </summary>
    [DebuggerStepThrough]
    public static class DebugTools
    {
        #region Fields

        /// <summary>
        /// Created by its field initializer before the static constructor body runs, so InitByFile
        /// can already log while the constructor calls it.
        /// </summary>
        static readonly ILog _log = LogManager.GetLogger(typeof(DebugTools));
        /// <summary>
        /// Keys are lower-case machine names, except the two upper-case server entries. The exact
        /// lookup in GetCompanyPC lowercases the name first, so those two keys only match through
        /// the case-insensitive prefix search in GetMatchingMachineNames. The dictionary uses the
        /// default case-sensitive comparer, which is why the same name in upper and lower case can
        /// be added twice without a duplicate-key exception.
        /// </summary>
        private static readonly Dictionary<string, CompanyPc> _knownComputerNames;
        /// <summary>
        /// Each nullable cache below means "not computed yet" while null. Once set, by a check or
        /// by the settings file, the check returns it unchanged until Reset.
        /// </summary>
        private static bool? _isVisualStudio;
        private static bool? _isServer;
        private static bool? _isValrezaPC;
        /// <summary>
        /// Role found by the first GetCompanyPC call. Every later call returns it, whatever machine
        /// name that later call passes.
        /// </summary>
        private static CompanyPc? _knownPc;
        private static bool? _isSupporterPC;
        private static bool? _isDeveloperPC;
        private static bool? _isDemoPC;
        private static bool? _isTestPC;

        /// <summary>
        /// Answers of IsCurrentPc, one per requested flag value, so each distinct value is computed
        /// once per Reset.
        /// </summary>
        private static readonly Dictionary<CompanyPc, bool> _isPcCheck;
        /// <summary>
        /// Path set through DebuggingPath. When empty, GetDebuggingPath falls back to its fixed
        /// default.
        /// </summary>
        private static string _debuggingPath;

        #endregion

        #region ctor

        static DebugTools()
        {
            // Both collections must exist before InitByFile runs below, because the settings file
            // can lead to checks that read them.
            _knownComputerNames = new Dictionary<string, CompanyPc>();
            _isPcCheck = new Dictionary<CompanyPc, bool>();
            // The name has to be added before the table is read. An Add with a key already present
            // would throw and abort the static constructor, leaving the whole class unusable.
            _knownComputerNames.Add("valreza-srv01", CompanyPc.Server);
            _knownComputerNames.Add("valreza-srv02", CompanyPc.Server);
            _knownComputerNames.Add("valreza-srv03", CompanyPc.Server);
            _knownComputerNames.Add("valreza-srv04", CompanyPc.Server);
            _knownComputerNames.Add("VS232304", CompanyPc.Server);
            _knownComputerNames.Add("VS225232", CompanyPc.Server);
            _knownComputerNames.Add("srvtestserver01", CompanyPc.Server);

            _knownComputerNames.Add("wkssupport01", CompanyPc.Support);
            _knownComputerNames.Add("wksvalrezaw520", CompanyPc.TestPc);

            _knownComputerNames.Add("wksalpha01", CompanyPc.Marco);
            _knownComputerNames.Add("wksalpha02", CompanyPc.Marco);

            _knownComputerNames.Add("wksbeta01", CompanyPc.Tobias);
            _knownComputerNames.Add("wksbeta02", CompanyPc.Tobias);

            _knownComputerNames.Add("wksgamma01", CompanyPc.Development);
            _knownComputerNames.Add("winter", CompanyPc.Development);

            _knownComputerNames.Add("wksdelta01", CompanyPc.Markus);
            _knownComputerNames.Add("wksdelta02", CompanyPc.Markus);
            _knownComputerNames.Add("wks20250422", CompanyPc.Markus);

            _knownComputerNames.Add("wksepsilon01", CompanyPc.Development);
            _knownComputerNames.Add("wksepsilon02", CompanyPc.Development);

            _knownComputerNames.Add("desktop-dndma0r", CompanyPc.Support);
            _knownComputerNames.Add("desktop-eakth88", CompanyPc.Support);

            _knownComputerNames.Add("wkszeta01", CompanyPc.Support);
            _knownComputerNames.Add("wkszeta02", CompanyPc.Support);

            _knownComputerNames.Add("wkseta", CompanyPc.Development);
            _knownComputerNames.Add("vs232304", CompanyPc.Server);
            _knownComputerNames.Add("vs225232", CompanyPc.Server);
            _knownComputerNames.Add("vs248801", CompanyPc.Server);
            _knownComputerNames.Add("vs246436", CompanyPc.TestPc);

            // Runs last, so file values overwrite nothing already computed; they only preset
            // caches the checks have not filled yet.
            InitByFile();
        }

        #endregion

        public static void InitByFile()
        {
            // Reads the settings file at its fixed location. The return value is dropped here, so
            // a missing file silently leaves all checks on their name-based logic.
            InitByFile("C:\\valreza_PC.csv");
        }

        /// <summary>
        /// Returns true only when the file exists and is read without an exception. Returns false
        /// when it is absent or any step throws; the exception is logged. If a later entry throws,
        /// entries applied before it stay applied.
        /// </summary>
        public static bool InitByFile(string settingsFile)
        {
            try
            {
                if (File.Exists(settingsFile))
                {
                    var csv = new CSVtoDictionary();
                    // Uses the column named Key as the property name and the column named Value as
                    // its text.
                    var dictionary = csv.ReadFromCSV(settingsFile, "Key", "Value");
                    foreach (KeyValuePair<string, string> e in dictionary)
                    {
                        // Entries whose text BoolNullParser maps to null (the given default) are
                        // skipped, leaving that check to compute its answer itself.
                        var newValue = BoolNullParser.Parse(e.Value, null);
                        if (newValue.HasValue)
                        {
                            SetProperty(e.Key, newValue.Value);
                        }
                    }
                    return true;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
            return false;
        }

        private static void SetProperty(string propertyName, bool value)
        {
            // Matching is case-insensitive through upper-casing. For example, a key of isTestPc
            // and one of ISTESTPC both set _isTestPC. Only these six checks can be preset;
            // IsVisualStudio and the role caches cannot.
            switch (propertyName.ToUpper())
            {
                case "ISSERVER":
                    _isServer = value;
                    break;
                case "ISVALREZAPC":
                    _isValrezaPC = value;
                    break;
                case "ISSUPPORTERPC":
                    _isSupporterPC = value;
                    break;
                case "ISTESTPC":
                    _isTestPC = value;
                    break;
                case "ISDEVELOPERPC":
                    _isDeveloperPC = value;
                    break;
                case "ISDEMOPC":
                    _isDemoPC = value;
                    break;
                default:
                    // An unknown key is only logged. The rest of the file is still applied.
                    _log.WarnFormat("PropertyName {0} is not supported", propertyName);
                    break;
            }
        }

        #region Nested Types

        /// <summary>
        /// Each role is a single bit except None, Any and the aliases. Any (-1) has all bits set.
        /// Single PCs without an entry in the table of known names never match.
        /// </summary>
        [Flags]
        public enum CompanyPc : long
        {
            /// <summary>
            /// None is the result of GetCompanyPC for an unlisted name and the "no bits in common"
            /// value tested in IsCurrentPcInternal.
            /// </summary>
            None = 0,
            /// <summary>
            /// Bits 1, 3 to 7 and 10 have no member, so the low values are not consecutive.
            /// </summary>
            Marco = 1,
            Tobias = 4,
            TestPc = 256,
            Server = 512,
            Support = 2048,
            Vertrieb = 4096,
            Development = 8192,
            Markus = 16384,
            /// <summary>
            /// From bit 15 on the values are written as 1L shifts, because bits 32 and above only
            /// fit in the long underlying type.
            /// </summary>
            AK = 1L << 15,
            AKG = 1L << 16,
            BOU_ELCDEVDE01 = 1L << 17,
            Basel = 1L << 18,
            Blenheim = 1L << 19,
            ChristianWinpe8cad = 1L << 20,
            Current = 1L << 21,
            D4_CapsLockTest = 1L << 22,
            DEV_PC_PSS = 1L << 23,
            Development_KW = 1L << 24,
            Drabero1Lap = 1L << 25,
            DraverioDev = 1L << 26,
            DraverioLaptopHome11 = 1L << 27,
            FBL0156ATCPEN = 1L << 28,
            HG = 1L << 29,
            HH = 1L << 30,
            Home = 1L << 31,
            ISR2 = 1L << 32,
            IsDevEbq102 = 1L << 33,
            Ixvonix = 1L << 34,
            Jalretor = 1L << 35,
            Kurt = 1L << 36,
            LgDresden = 1L << 37,
            MBA = 1L << 38,
            MM = 1L << 39,
            MarkusM16 = 1L << 40,
            Michael = 1L << 41,
            NotebookAlinNs = 1L << 42,
            Polo = 1L << 43,
            Ps = 1L << 44,
            Radovan = 1L << 45,
            RolandLaptop = 1L << 46,
            SW4 = 1L << 47,
            TS = 1L << 48,
            TborsanP70 = 1L << 49,
            Tom20 = 1L << 50,
            VALREZA_PC2 = 1L << 51,
            VALREZA_Win7 = 1L << 52,
            ValrezaNb = 1L << 53,
            Walliser = 1L << 54,
            Wi2020 = 1L << 55,
            Work = 1L << 56,
            Workstation300 = 1L << 57,
            /// <summary>
            /// These aliases have the same value as Development, so asking IsCurrentPc for any of
            /// them gives the same answer and shares one cache entry.
            /// </summary>
            Entwickler = Development,
            Developer = Development,
            DevelopmentPc = Development,
            DevPC = Development,
            ValreZaEntwicklung = Development,
            /// <summary>
            /// An alias may refer to Any before Any is declared, since C# resolves enum member
            /// values regardless of order.
            /// </summary>
            Valreza = Any,
            valreza = Any,
            /// <summary>
            /// -1 in the long underlying type has all 64 bits set, so ANDing it with any non-None
            /// role is non-zero. For example, Server 512 &amp; -1 = 512.
            /// </summary>
            Any = -1,
        }

        #endregion

        #region Methods / Eigenschaften

        /// <summary>
        /// Prüft auf die Entwicklungsumgebung
        /// </summary>
        public static bool IsVisualStudio
        {
            get
            {
                // Computed once per Reset. The result depends only on the current process name,
                // never on a machine name.
                if (!_isVisualStudio.HasValue)
                {
                    var proc = Process.GetCurrentProcess();
                    // Matches the Visual Studio process and the Rider WinForms designer host, so
                    // designer-time code is also detected.
                    _isVisualStudio = (((proc.ProcessName.ToLower() == "devenv") || (proc.ProcessName.ToLower() == "riderwinformsdesignerlauncher32")));
                }
                return _isVisualStudio.Value;
            }
        }

        /// <summary>
        /// Prüft, ob das Programm auf dem Servercomputer ausgeführt wird.
        /// </summary>
        /// <returns><c>True</c>, wenn der Computer als Server bekannt ist, ansonsten <c>False</c>.</returns>
        private static bool IsServer(string machineName)
        {
            // The first caller's machine name decides, and the answer is true only when the
            // exact-name role is Server. This check is only reached from IsValrezaPC.
            if (!_isServer.HasValue)
            {
                var pc = GetCompanyPC(machineName);
                _isServer = pc == CompanyPc.Server;
            }
            return _isServer.Value;
        }

        /// <summary>
        /// Prüft, ob das Programm auf einem bekannten valreza PC ausgeführt wird.
        /// Parameterloser Aufruf von <see cref="IsValrezaPC(string)"/>.
        /// </summary>
        /// <returns><c>True</c>, wenn der Computer als bekannter PC erkannt wird. Ansonsten <c>False</c>.</returns>
        [DebuggerStepThrough]
        public static bool IsValrezaPC()
        {
            // Passing null makes the check use the current machine name.
            return IsValrezaPC(null);
        }

        /// <summary>
        /// Prüft, ob das Programm auf einem bekannten valreza PC ausgeführt wird.
        /// </summary>
        /// <returns><c>True</c>, wenn der Computer als bekannter PC erkannt wird. Ansonsten <c>False</c>.</returns>
        [DebuggerStepThrough]
        public static bool IsValrezaPC(string machineName)
        {
            // Once cached, later calls ignore their machineName argument.
            if (!_isValrezaPC.HasValue)
            {
                if (string.IsNullOrWhiteSpace(machineName))
                {
                    machineName = EnvironmentTools.MachineName;
                }

                // The order of these calls matters. IsTestPC runs first and, through
                // IsDeveloperPC, fills the developer cache as a side effect; the remaining calls
                // run only while all earlier ones are false. If licensing is not in use, the
                // machine always counts.
                if (IsTestPC(machineName) || IsDemoPC(machineName) ||
                    IsDeveloperPC(machineName) || IsSupporterPC(machineName) || IsServer(machineName) ||
                    !LicensingHelper.UseLicensing())
                {
                    _isValrezaPC = true;
                }
                else if (!_isValrezaPC.HasValue)
                {
                    // Both this exact name and the prefix check below give false, so a name with
                    // that prefix is excluded before the specific names and the table lookup are
                    // tried.
                    if (machineName.Equals("Valreza-Laptop", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = false;
                    }
                    else if (machineName.StartsWith("valreza", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = false;
                    }
                    else if (machineName.Equals("wksalpha01", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = true;
                    }
                    else if (machineName.Equals("wksalpha02", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = true;
                    }
                    else if (machineName.Equals("TESTRECHNER-PC", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = true;
                    }
                    else if (machineName.Equals("wksvalrezaw520", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isValrezaPC = true;
                    }
                    else
                    {
                        // Fallback for every other name: any entry in the exact-name table counts.
                        // For example, vs246436 maps to TestPc, so the result is true.
                        var pc = GetCompanyPC(machineName);
                        _isValrezaPC = pc != CompanyPc.None;
                    }
                }
            }

            // At this point the cache always has a value, so this simply returns it.
            return _isValrezaPC.HasValue && _isValrezaPC.Value;
        }

        [DebuggerStepThrough]
        public static bool IsAutomatedTestServer(string machineName = null)
        {
            // Not cached, unlike the other checks. Each call reads the name again.
            if (string.IsNullOrWhiteSpace(machineName))
            {
                machineName = EnvironmentTools.MachineName;
            }

            machineName = machineName.ToUpper();
            // The comparison is exact after upper-casing, so a name like vs232304 matches but
            // vs232304-b does not.
            return machineName.Equals("VS232304") || machineName.Equals("VS225232");
        }

        /// <summary>
        ///     Gibt die bekannte Rolle dieses PCs zurück.
        /// </summary>
        private static CompanyPc GetCompanyPC(string machineName = null)
        {
            // Computed once. A name passed on a later call is ignored.
            if (!_knownPc.HasValue)
            {
                if (string.IsNullOrWhiteSpace(machineName))
                {
                    machineName = EnvironmentTools.MachineName;
                }

                CompanyPc value;

                // An exact lookup after lowercasing, not a prefix match. For example, VS248801
                // becomes vs248801 and maps to Server, while VS248801-NEW maps to None here even
                // though IsMachineNameKnown counts it.
                _knownPc = _knownComputerNames.TryGetValue(machineName.ToLower(), out value) ? value : CompanyPc.None;
            }
            return _knownPc.Value;
        }

        public static bool IsSupporterPC(string machineName = null)
        {
            // True only when the exact-name role is Support, for example wkssupport01. Later calls
            // reuse the first answer.
            if (!_isSupporterPC.HasValue)
            {
                var pc = GetCompanyPC(machineName);
                _isSupporterPC = pc == CompanyPc.Support;
            }
            return _isSupporterPC.Value;
        }

        /// <summary>
        ///     Gibt zurück, ob einer unserer Programmierer auf diesem Computer sitzt.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsDeveloperPC(string machineName = null)
        {
            if (!_isDeveloperPC.HasValue)
            {
                // The role table is consulted only when no name is given. With an explicit name,
                // only the literal list below decides. For example, passing wksgamma01 yields
                // false, while running on wksgamma01 with no argument yields true through its
                // Development role.
                if (string.IsNullOrWhiteSpace(machineName))
                {
                    var pc = GetCompanyPC(machineName);
                    // Two person-named roles and the Development role count as developer machines;
                    // any other role falls through to the literal name list.
                    if (pc == CompanyPc.Marco)
                    {
                        _isDeveloperPC = true;
                    }
                    else if (pc == CompanyPc.Markus)
                    {
                        _isDeveloperPC = true;
                    }
                    else if (pc == CompanyPc.Development)
                    {
                        _isDeveloperPC = true;
                    }
                }

                if (!_isDeveloperPC.HasValue)
                {
                    if (string.IsNullOrWhiteSpace(machineName))
                    {
                        machineName = EnvironmentTools.MachineName;
                    }

                    // The prefix test below must stay after this exact match; both give false, and
                    // the specific names further down are only reached when neither matches.
                    if (machineName.Equals("Valreza-Laptop", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isDeveloperPC = false;
                    }
                    else if (machineName.StartsWith("valreza", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isDeveloperPC = false;
                    }
                    else if (machineName.Equals("wksalpha01", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isDeveloperPC = true;
                    }
                    else if (machineName.Equals("wksalpha02", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _isDeveloperPC = true;
                    }
                    else if (machineName.Equals("wksvalrezaw520", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Explicitly false, the same result as the final else branch.
                        _isDeveloperPC = false;
                    }
                    else
                    {
                        _isDeveloperPC = false;
                    }
                }
            }
            return _isDeveloperPC.Value;
        }

        /// <summary>
        ///     Schreibweise älterer Aufrufer von <see cref="IsDeveloperPC"/>.
        /// </summary>
        public static bool IsDevelperPC() => IsDeveloperPC();

        /// <summary>
        /// Not cached; reflects whether a debugger is attached at the moment of each call.
        /// </summary>
        public static bool IsDebuggerAttached => Debugger.IsAttached;

        /// <summary>
        ///     Der private PC eines Entwicklers (Rolle <see cref="CompanyPc.Home"/>).
        /// </summary>
        public static bool PrivatePC => IsCurrentPc(CompanyPc.Home);

        /// <summary>
        ///     Gibt zurück, ob einer eine Testversion verwendet.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsDemoPC(string machineName = null)
        {
            if (!_isDemoPC.HasValue)
            {
                // Called without the machine name, so the test result for the current machine
                // decides even when a different name is passed here.
                if (IsTestPC())
                {
                    _isDemoPC = true;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(machineName))
                    {
                        // As in IsDeveloperPC, the role lookup happens only for a missing name. A
                        // person-named role and the Vertrieb role count as demo machines.
                        var pc = GetCompanyPC(machineName);
                        if (pc == CompanyPc.Tobias)
                        {
                            _isDemoPC = true;
                        }
                        else if (pc == CompanyPc.Vertrieb)
                        {
                            _isDemoPC = true;
                        }
                    }

                    if (!_isDemoPC.HasValue)
                    {
                        if (string.IsNullOrWhiteSpace(machineName))
                        {
                            machineName = EnvironmentTools.MachineName;
                        }

                        // This exact match has to come before the prefix test: the laptop name
                        // also starts with that prefix, so swapping the two would turn its true
                        // into false.
                        if (machineName.Equals("Valreza-Laptop", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isDemoPC = true;
                        }
                        else if (machineName.StartsWith("valreza", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isDemoPC = false;
                        }
                        else if (machineName.Equals("wksalpha01", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isDemoPC = true;
                        }
                        else if (machineName.Equals("wksvalrezaw520", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isDemoPC = true;
                        }
                        else if (machineName.Equals("EVO-VM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isDemoPC = true;
                        }
                        else
                        {
                            _isDemoPC = false;
                        }
                    }
                }
            }
            return _isDemoPC.Value;
        }

        /// <summary>
        ///     Gibt zurück, ob es sich um Testrechner handelt.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsTestPC(string machineName = null)
        {
            if (!_isTestPC.HasValue)
            {
                // Developer machines always count as test machines, and IsDemoPC asks IsTestPC, so
                // a developer machine is also a demo machine and a vendor machine. Example:
                // wksgamma01 maps to Development, so IsDeveloperPC, IsTestPC, IsDemoPC and
                // IsValrezaPC all return true.
                if (IsDeveloperPC(machineName))
                {
                    _isTestPC = true;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(machineName))
                    {
                        // With no name given, the TestPc role, a person-named role and the Server
                        // role count as test machines. For example, srvtestserver01 maps to Server
                        // and yields true.
                        var pc = GetCompanyPC(machineName);
                        if (pc == CompanyPc.TestPc)
                        {
                            _isTestPC = true;
                        }
                        else if (pc == CompanyPc.Tobias)
                        {
                            _isTestPC = true;
                        }
                        else if (pc == CompanyPc.Server)
                        {
                            _isTestPC = true;
                        }
                    }
                    if (!_isTestPC.HasValue)
                    {
                        if (string.IsNullOrWhiteSpace(machineName))
                        {
                            machineName = EnvironmentTools.MachineName;
                        }
                        // This exact match precedes the prefix test for the same reason as in
                        // IsDemoPC: the laptop name also carries the prefix, and this branch gives
                        // true while the prefix branch gives false.
                        if (machineName.Equals("Valreza-Laptop", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = true;
                        }
                        else if (machineName.StartsWith("valreza", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = false;
                        }
                        else if (machineName.Equals("wksalpha01", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = true;
                        }
                        else if (machineName.Equals("wksvalrezaw520", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = true;
                        }
                        else if (machineName.Equals("TESTRECHNER-PC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = true;
                        }
                        else if (machineName.Equals("SRVTESTSERVER01", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _isTestPC = true;
                        }
                        else
                        {
                            _isTestPC = false;
                        }
                    }
                }
            }
            return _isTestPC.Value;
        }

        /// <summary>
        /// Cached und wertet den Computer anhand all seiner Rollen, die ggf. sind, aus <see cref="_knownComputerNames"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsCurrentPc(CompanyPc pcToCheckFor = CompanyPc.Any)
        {
            // Caches per requested flag value. A combined value such as Server | Support gets its
            // own entry, separate from Server and Support.
            if (!_isPcCheck.ContainsKey(pcToCheckFor))
            {
                _isPcCheck[pcToCheckFor] = IsCurrentPcInternal(pcToCheckFor);
            }
            return _isPcCheck[pcToCheckFor];
        }

        /// <summary>
        /// Führt die eigentliche Prüfung durch. Die anderen Methoden beziehen ihre Informationen zentralisiert daraus.
        /// </summary>
        private static bool IsCurrentPcInternal(CompanyPc pcToCheckFor)
        {
            //damit kann auch ein Projekt kompiliert werden welches in der Zielumgebung noch kein .NET 4.0 hat.
            //Das geht nur weil CompanyPc Flags sind.

            var matches = GetMatchingMachineNames();
            // True when at least one prefix-matching entry shares a bit with the request. For
            // example, on WKSBETA02 only wksbeta02 matches, with role value 4: a request for
            // Support gives 4 & 2048 = 0, so false, while a request for Any gives 4 & -1 = 4, so
            // true.
            return matches.Any(entry => (entry.Value & pcToCheckFor) != CompanyPc.None);

        }

        [DebuggerStepThrough]
        public static bool IsMachineNameKnown()
        {
            // True when at least one table key is a case-insensitive prefix of the current machine
            // name. This is looser than the exact lookup in GetCompanyPC.
            return GetMatchingMachineNames().Any();
        }

        /// <summary>
        /// Reads the machine name when called and returns a lazy query, so each enumeration scans
        /// the whole table again. One name can match several keys; for example, VS232304 matches
        /// both the upper-case and the lower-case key.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, CompanyPc>> GetMatchingMachineNames()
        {
            var machineName = EnvironmentTools.MachineName;
            return
                _knownComputerNames.Where(
                    entry => machineName.StartsWith(entry.Key, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string DebuggingPath
        {
            get
            {
                // Passes false so that reading the property never creates the directory. The
                // computed path is stored, so later reads skip the role checks.
                if (string.IsNullOrWhiteSpace(_debuggingPath))
                {
                    _debuggingPath = GetDebuggingPath(false);
                }
                return _debuggingPath;
            }
            // Setting null or whitespace makes the next read compute the default again.
            set { _debuggingPath = value; }
        }

        [DebuggerStepThrough]
        public static string GetDebuggingPath(bool createIfNotExists = true)
        {
            // A path set through DebuggingPath wins over the default. This method does not store
            // what it computes.
            var path = _debuggingPath;
            if (string.IsNullOrWhiteSpace(path))
            {
                // All three branches yield the same path. The IsCurrentPc calls still fill its
                // cache for the roles they ask about.
                if(DebugTools.IsCurrentPc(DebugTools.CompanyPc.Marco)) {
					path = "C:\\VALREZA\\debug";
				} else if(DebugTools.IsCurrentPc(DebugTools.CompanyPc.TestPc)) {
					path = "C:\\VALREZA\\debug";
				} else {
					path = "C:\\VALREZA\\debug";
				}
            }

            if (createIfNotExists && !string.IsNullOrEmpty(path))
            {
                if (!Directory.Exists(path))
                {
                    // Only created when requested. Directory.CreateDirectory throws, for example,
                    // when access to the location is denied.
                    Directory.CreateDirectory(path);
                }
            }
            return path;
        }

        /// <summary>
        ///     Stopt das Programm im Debugger im Entwicklungsumfeld, nicht im Produktivsystem.
        /// </summary>
        public static void BreakIfDebuggerIsAttached()
        {
            // Same as calling the overload with an empty marker text.
            BreakIfDebuggerIsAttached(string.Empty);
        }

        /// <summary>
        ///  Stopt den Debugger wenn einer unserer PC's ist
        /// </summary>
        public static void BreakIfOnDevelopmentPc()
        {
            // There is no attached-debugger test here: on a developer machine Debugger.Break is
            // called even without a debugger, which on the .NET Framework can bring up a prompt to
            // attach one.
            if(DebugTools.IsDeveloperPC())
            {
                Debugger.Break();
            }
        }

        /// <summary>
        ///     Entfernte Breakpoints können immer mal verloren gehen.
        ///     Mit diesem Texteintrag kann das abgefangen werden. Tritt das Problem auf,
        ///     kann man mit der Suche nach der fehlenden Zeile den Breakpoint wieder an die richtige Stelle setzen.
        /// </summary>
        /// <param name="lineMussImmerGesetztSein"></param>
        public static void BreakIfDebuggerIsAttached(string lineMussImmerGesetztSein)
        {
            // The check keeps Debugger.Break from running without a debugger, so on machines that
            // are not being debugged the call does nothing.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }



        /// <summary>
        /// Clears every cache that is computed from the machine or process name, so the next check
        /// computes it again. _isServer and _debuggingPath keep their values. Values preset from
        /// the settings file are lost too; InitByFile has to be called again to restore them.
        /// </summary>
        public static void Reset()
        {
            _knownPc = null;
            _isValrezaPC = null;
            _isDeveloperPC = null;
            _isSupporterPC = null;
            _isDemoPC = null;
            _isTestPC = null;
            _isVisualStudio = null;
            _isPcCheck.Clear();
        }

        #endregion
    }
}
