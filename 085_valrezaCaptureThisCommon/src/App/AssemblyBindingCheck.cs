/*
 * Checks the assembly binding redirects declared in the .config files of one folder against the
 * assembly files lying beside them. The public method loops over the config files and gathers the
 * per-redirect results of the private one. A file that fails as a whole becomes a single result
 * carrying the exception message. Each result records the declared and the found version and
 * token. It is OK only when both match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.App
{
    /// <summary>
    /// Prüft die Bindungsumleitungen (bindingRedirect) der .config-Dateien eines Ordners gegen die Assemblies, die in diesem Ordner liegen.
    /// </summary>
    public static class AssemblyBindingCheck
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AssemblyBindingCheck));

        /// <summary>
        /// Liefert je Bindungsumleitung jeder .config-Datei im Ordner ein Ergebnis; OK, wenn die Assembly im Ordner liegt und Version und PublicKeyToken der Umleitung entsprechen.
        /// </summary>
        public static List<AssemblyBindingCheckResult> CheckAssemblyBindingInConfigFiles(string directory)
        {
            var results = new List<AssemblyBindingCheckResult>();
            // Only files directly in the folder are read; a missing folder throws out of this
            // method, since the loop sits outside the try.
            foreach (var configFile in Directory.GetFiles(directory, "*.config"))
            {
                try
                {
                    results.AddRange(CheckAssemblyBindingInConfigFile(configFile));
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    // Results already built for this file are dropped, because AddRange runs only
                    // after the whole file was checked; a non-.NET file named like a redirected
                    // assembly, for example, ends the whole file here.
                    results.Add(new AssemblyBindingCheckResult { ConfigFile = Path.GetFileName(configFile), Message = ex.Message });
                }
            }

            return results;
        }

        private static List<AssemblyBindingCheckResult> CheckAssemblyBindingInConfigFile(string configFile)
        {
            var results = new List<AssemblyBindingCheckResult>();
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(configFile);

            var nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            // The binding elements live in this XML namespace, so the XPath needs the asm prefix
            // mapped or it matches nothing.
            nsManager.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            var directory = Path.GetDirectoryName(configFile);
            // Yields one result per dependentAssembly identity, even without a bindingRedirect;
            // both versions then stay empty and the version check fails.
            foreach (XmlNode identityNode in xmlDoc.SelectNodes("/configuration/runtime/asm:assemblyBinding/asm:dependentAssembly/asm:assemblyIdentity", nsManager))
            {
                var redirectNode = identityNode.ParentNode.SelectSingleNode("asm:bindingRedirect", nsManager);
                var result = new AssemblyBindingCheckResult
                {
                    ConfigFile = Path.GetFileName(configFile),
                    AssemblyName = identityNode.Attributes["name"]?.Value ?? string.Empty,
                    PublicKeyToken = identityNode.Attributes["publicKeyToken"]?.Value ?? string.Empty,
                    OldVersion = redirectNode?.Attributes["oldVersion"]?.Value ?? string.Empty,
                    NewVersion = redirectNode?.Attributes["newVersion"]?.Value ?? string.Empty
                };
                results.Add(result);

                // Looks for name.dll, then name.exe, in the config's own folder; the first
                // existing file wins.
                var assemblyFile = new[] { ".dll", ".exe" }.Select(x => Path.Combine(directory, result.AssemblyName + x)).FirstOrDefault(File.Exists);
                if (assemblyFile == null)
                {
                    result.Message = "Assembly nicht im Ordner gefunden";
                    continue;
                }

                // Reads the assembly's identity from the file without loading it for execution.
                var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(assemblyFile);
                result.FoundVersion = assemblyName.Version.ToString();
                // Token bytes become lowercase hex pairs, e.g. {0x0A, 0xFF} gives "0aff"; an
                // unsigned assembly gives an empty string.
                result.FoundPublicKeyToken = string.Concat((assemblyName.GetPublicKeyToken() ?? new byte[0]).Select(b => b.ToString("x2")));

                if (result.FoundVersion != result.NewVersion)
                {
                    result.Message = "newVersion weicht von der Version der Assembly ab";
                }
                else if (!string.Equals(result.FoundPublicKeyToken, result.PublicKeyToken, StringComparison.OrdinalIgnoreCase))
                {
                    result.Message = "publicKeyToken weicht vom Token der Assembly ab";
                }
                else
                {
                    result.OK = true;
                }
            }

            return results;
        }
    }

    /// <summary>
    /// Ergebnis der Prüfung einer Bindungsumleitung.
    /// </summary>
    public class AssemblyBindingCheckResult
    {
        public string ConfigFile { get; set; } = string.Empty;
        public string AssemblyName { get; set; } = string.Empty;
        public string PublicKeyToken { get; set; } = string.Empty;
        public string OldVersion { get; set; } = string.Empty;
        public string NewVersion { get; set; } = string.Empty;
        public string FoundVersion { get; set; } = string.Empty;
        public string FoundPublicKeyToken { get; set; } = string.Empty;
        public bool OK { get; set; }
        public string Message { get; set; } = string.Empty;

        public override string ToString()
        {
            // Shows the message only for failed results, and OK otherwise.
            return $"{ConfigFile}: {AssemblyName} newVersion {NewVersion}, gefunden {FoundVersion} {FoundPublicKeyToken}: {(OK ? "OK" : Message)}";
        }
    }
}
