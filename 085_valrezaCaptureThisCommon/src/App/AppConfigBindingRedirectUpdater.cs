using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.App
{
    public static class AppConfigBindingRedirectUpdater
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AppConfigBindingRedirectUpdater));

        public enum BindingRedirects
        {
            MicrosoftIdentityModelAbstractions,
            SystemRuntimeCompilerServicesUnsafe,
            // the redirects that the workflow stations write (143, 050): to the version that lies beside the program
            NewtonsoftJson,
            MicrosoftBcl,
            WorkflowCore,
            NetLibXmlParser,
            // the redirects that the OCR (091) and recognition (078) stations write
            SystemMemory,
            NetFramework,
            // the redirects that the learning tool (156) writes: its framework and its controls
            AF,
            DevExpress
        }

        private static readonly Dictionary<BindingRedirects, string> AssemblyNames = new Dictionary<BindingRedirects, string>
        {
            { BindingRedirects.NewtonsoftJson, "Newtonsoft.Json" },
            { BindingRedirects.MicrosoftBcl, "Microsoft.Bcl.AsyncInterfaces" },
            { BindingRedirects.WorkflowCore, "valreza.Workflow.Core" },
            { BindingRedirects.NetLibXmlParser, "NetLibXmlParser" },
            { BindingRedirects.SystemMemory, "System.Memory" },
            { BindingRedirects.NetFramework, "netstandard" },
            { BindingRedirects.AF, "valreza.AF.Common" },
            { BindingRedirects.DevExpress, "DevExpress.Utils" }
        };

        public static void CreateOrUpdateAssemblyBinding(BindingRedirects bindingRedirect, string configFileName, ref bool configChanged, string rootPath = null)
        {
            Log.Info($"AddAssemblyBinding: configFileName '{configFileName}'");
            if (string.IsNullOrWhiteSpace(configFileName))
            {
                Log.WarnFormatOrConsole($"AddAssemblyBinding: configFileName is null. Cannot add assembly binding.");
                return;
            }

            var configFullFilename = GetConfigFullFilename(configFileName, rootPath);
            Log.Info($"AddAssemblyBinding: configFullFilename '{configFullFilename}'");
            if (string.IsNullOrWhiteSpace(configFullFilename))
            {
                Log.WarnFormatOrConsole($"AddAssemblyBinding: configFile '{configFileName}' was not found. Cannot add assembly binding.");
                return;
            }

            switch (bindingRedirect)
            {
                case BindingRedirects.MicrosoftIdentityModelAbstractions:
                    AddOrUpdateAssemblyBindingMsIdentityModelAbstraction(configFullFilename, ref configChanged);
                    break;
                case BindingRedirects.SystemRuntimeCompilerServicesUnsafe:
                    AddOrUpdateSystemRuntimeCompilerServicesUnsafe(configFullFilename, ref configChanged);
                    break;
                default:
                    if (!AssemblyNames.ContainsKey(bindingRedirect))
                        throw new ArgumentOutOfRangeException(nameof(bindingRedirect), bindingRedirect, null);
                    AddOrUpdateAssemblyBindingToVersionBesideConfig(configFullFilename, AssemblyNames[bindingRedirect], ref configChanged);
                    break;
            }

            if (configChanged)
            {
                Log.InfoFormatOrConsole($"AddAssemblyBinding: configFile '{configFileName}' has been changed with binding redirect {bindingRedirect}.");
                return;
            }

            try
            {
                var fileInfo = new System.IO.FileInfo(configFullFilename);
                if (fileInfo.LastWriteTime.AddSeconds(3) > DateTime.Now)
                {
                    Log.InfoFormatOrConsole($"AddAssemblyBinding: configFile '{configFileName}' has been changed outside.");
                    configChanged = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private static XmlDocument LoadXmlDocument(string fullFilename)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(fullFilename);
            return xmlDoc;
        }

        private static void SaveWithBackup(XmlDocument xmlDoc, string fullFilename)
        {
            var fileInfo = new System.IO.FileInfo(fullFilename);
            var newName = fullFilename + ".backup." + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            fileInfo.CopyTo(newName);
            Log.InfoFormatOrConsole($"Saved '{fullFilename}' with Backup: '{newName}'");

            xmlDoc.Save(fullFilename);
        }

        private static void AddOrUpdateAssemblyBindingMsIdentityModelAbstraction(string fullFilename, ref bool configChanged)
        {
            var changed = false;
            var xmlDoc = LoadXmlDocument(fullFilename);

            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsManager.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            var runtimeNode = GetOrCreateRuntimeNode(xmlDoc, out changed);
            if (runtimeNode != null)
            {
                // 31bf3856ad364e35
                CreateOrUpdateAssemblyBindingNode(runtimeNode, nsManager, "Microsoft.IdentityModel.Abstractions", "31bf3856ad364e35", "0.0.0.0-7.6.0.0",
                    "7.6.0.0", ref changed);
            }

            if (!changed)
            {
                return;
            }

            SaveWithBackup(xmlDoc, fullFilename);
            configChanged = true;
        }

        private static void CreateOrUpdateAssemblyBindingNode(XmlNode runtimeNode, XmlNamespaceManager nsManager,
            string name, string publicKeyToken, string oldVersionValue, string newVersionValue, ref bool changed)
        {
            var assemblyIdentityNode = runtimeNode.SelectSingleNode(
                ".//asm:assemblyBinding/asm:dependentAssembly/asm:assemblyIdentity[@name='" + name + "']", nsManager);
            if (assemblyIdentityNode != null)
            {
                DebugCTTools.WriteLine4Debug("Das Element " + assemblyIdentityNode.Name + " existiert bereits für " + name);
                UpdateNodeAttributes(publicKeyToken, ref changed, assemblyIdentityNode, "publicKeyToken");
                var bindingRedirectNode = GetSiblingXmlNodeByName("bindingRedirect", assemblyIdentityNode);
                if (bindingRedirectNode == null)
                {
                    return;
                }

                UpdateNodeAttributes(oldVersionValue, ref changed, bindingRedirectNode, "oldVersion");
                UpdateNodeAttributes(newVersionValue, ref changed, bindingRedirectNode, "newVersion");
            }
            else
            {
                CreateAssemblyBindingNode(runtimeNode, name, publicKeyToken, oldVersionValue, newVersionValue, ref changed);
            }
        }

        private static XmlNode GetSiblingXmlNodeByName(string nodeName, XmlNode xmlNodeToSearchSiblings)
        {
            if (xmlNodeToSearchSiblings.ParentNode == null)
            {
                return null;
            }

            if (!xmlNodeToSearchSiblings.ParentNode.HasChildNodes)
            {
                return null;
            }

            var sibblings = xmlNodeToSearchSiblings.ParentNode.ChildNodes;
            foreach (XmlNode sibbling in sibblings)
            {
                if (sibbling.Name == nodeName)
                {
                    return sibbling;
                }
            }

            return null;
        }

        private static void UpdateNodeAttributes(string attributeValue, ref bool changed, XmlNode xmlNode, string attributeName)
        {
            if (xmlNode.OwnerDocument == null)
            {
                Log.WarnFormatOrConsole($"xmlNode.OwnerDocument is null!");
                return;
            }

            var publicKeyAttribute = xmlNode.Attributes?[attributeName];
            // attribute exists?
            if (publicKeyAttribute == null)
            {
                Log.WarnFormatOrConsole($"Attribute {attributeName} fuer xmlNode {xmlNode.Name} nicht vorhanden, wird erstellt");
                var xmlAttribute = xmlNode.OwnerDocument.CreateAttribute(attributeName);
                xmlAttribute.Value = attributeValue;
                xmlNode.Attributes.Append(xmlAttribute);
                changed = true;
                return;
            }

            if (publicKeyAttribute.Value == attributeValue)
            {
                return;
            }

            Log.InfoFormatOrConsole($"Attribute {attributeName} fuer xmlNode {xmlNode.Name} wird mit {attributeValue} aktualisiert");
            publicKeyAttribute.Value = attributeValue;

            changed = true;
        }

        private static void CreateAssemblyBindingNode(XmlNode runtimeNode, string name, string publicKeyToken, string oldVersionValue, string newVersionValue, ref bool changed)
        {
            if (runtimeNode.OwnerDocument == null)
            {
                Log.WarnFormatOrConsole($"runtimeNode.OwnerDocument is null!");
                return;
            }

            XmlDocument xmlDoc = runtimeNode.OwnerDocument;

            // Erstellen Sie die assemblyBinding-Element und fügen Sie es zum runtime-Element hinzu
            XmlNode assemblyBinding = xmlDoc.CreateElement("assemblyBinding", "urn:schemas-microsoft-com:asm.v1");

            // Erstellen Sie das dependentAssembly-Element und fügen Sie es zum assemblyBinding-Element hinzu
            XmlNode dependentAssembly = xmlDoc.CreateElement("dependentAssembly", "urn:schemas-microsoft-com:asm.v1");

            // Erstellen Sie das assemblyIdentity-Element und setzen Sie die Attribute name, publicKeyToken und culture

            XmlNode assemblyIdentity = xmlDoc.CreateElement("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");

            XmlAttribute nameAttribute = xmlDoc.CreateAttribute("name");
            nameAttribute.Value = name;
            assemblyIdentity.Attributes.Append(nameAttribute);

            XmlAttribute publicKeyTokenAttribute = xmlDoc.CreateAttribute("publicKeyToken");
            publicKeyTokenAttribute.Value = publicKeyToken;
            assemblyIdentity.Attributes.Append(publicKeyTokenAttribute);

            XmlAttribute cultureAttribute = xmlDoc.CreateAttribute("culture");
            cultureAttribute.Value = "neutral";
            assemblyIdentity.Attributes.Append(cultureAttribute);
            
            dependentAssembly.AppendChild(assemblyIdentity);

            // Erstellen Sie das bindingRedirect-Element und setzen Sie die Attribute oldVersion und newVersion
            XmlNode bindingRedirect = xmlDoc.CreateElement("bindingRedirect", "urn:schemas-microsoft-com:asm.v1");

            XmlAttribute oldVersionAttribute = xmlDoc.CreateAttribute("oldVersion");
            oldVersionAttribute.Value = oldVersionValue;
            bindingRedirect.Attributes.Append(oldVersionAttribute);

            XmlAttribute newVersionAttribute = xmlDoc.CreateAttribute("newVersion");
            newVersionAttribute.Value = newVersionValue;
            bindingRedirect.Attributes.Append(newVersionAttribute);

            dependentAssembly.AppendChild(bindingRedirect);

            assemblyBinding.AppendChild(dependentAssembly);
            runtimeNode.AppendChild(assemblyBinding);

#if DEBUG
            var xmlnsAttribute = xmlDoc.CreateAttribute("xmlns");
            xmlnsAttribute.Value = "urn:schemas-microsoft-com:asm.v1";
            assemblyBinding.Attributes.Append(xmlnsAttribute);
#endif

            changed = true;
        }

        /// <summary>
        /// Erstellt oder aktualisiert die Bindungsumleitung für System.Runtime.CompilerServices.Unsafe
        /// </summary>
        /// <param name="configChanged">Konfiguration verändert worden</param>
        private static void AddOrUpdateSystemRuntimeCompilerServicesUnsafe(string fullFilename, ref bool configChanged)
        {
            var changed = false;
            var xmlDoc = LoadXmlDocument(fullFilename);

            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsManager.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            var runtimeNode = GetOrCreateRuntimeNode(xmlDoc, out changed);
            if (runtimeNode != null)
            {
                CreateOrUpdateAssemblyBindingNode(runtimeNode, nsManager, "System.Runtime.CompilerServices.Unsafe", "b03f5f7f11d50a3a", "0.0.0.0-6.0.3.0",
                    "6.0.3.0", ref changed);
            }

            if (!changed)
            {
                return;
            }

            SaveWithBackup(xmlDoc, fullFilename);
            configChanged = true;
        }

        /// <summary>
        /// Redirects every older version to the strong-named assembly that lies beside the config
        /// file; an assembly that is not there, or has no public key, leaves the config as it is.
        /// </summary>
        private static void AddOrUpdateAssemblyBindingToVersionBesideConfig(string fullFilename, string assemblyName, ref bool configChanged)
        {
            var assemblyFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullFilename), assemblyName + ".dll");
            if (!System.IO.File.Exists(assemblyFile))
            {
                return;
            }

            var name = System.Reflection.AssemblyName.GetAssemblyName(assemblyFile);
            var token = name.GetPublicKeyToken();
            if (token == null || token.Length == 0)
            {
                return;
            }

            var xmlDoc = LoadXmlDocument(fullFilename);
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsManager.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            var runtimeNode = GetOrCreateRuntimeNode(xmlDoc, out var changed);
            CreateOrUpdateAssemblyBindingNode(runtimeNode, nsManager, assemblyName, string.Concat(token.Select(b => b.ToString("x2"))),
                "0.0.0.0-" + name.Version, name.Version.ToString(), ref changed);
            if (!changed)
            {
                return;
            }

            SaveWithBackup(xmlDoc, fullFilename);
            configChanged = true;
        }

        private static XmlNode GetOrCreateRuntimeNode(XmlDocument xmlDoc, out bool changed)
        {
            changed = false;
            var configNode = xmlDoc.SelectSingleNode("/configuration");
            if (configNode == null)
            {
                configNode = xmlDoc.CreateElement("configuration");
                xmlDoc.AppendChild(configNode);
                Log.Info("AddAssemblyBinding: added node 'configuration' to config.");
                changed = true;
            }

            var runtimeNode = configNode.SelectSingleNode("runtime");
            if (runtimeNode != null)
            {
                return runtimeNode;
            }

            runtimeNode = xmlDoc.CreateElement("runtime");
            configNode.AppendChild(runtimeNode);
            Log.Info("AddAssemblyBinding: added node 'runtime' to config.");
            changed = true;
            return runtimeNode;
        }

        /// <summary>
        /// liefert App.config
        /// </summary>
        /// <param name="configFileName">e.g. App.config</param>
        private static string GetConfigFullFilename(string configFileName, string rootpath = null)
        {
            if (rootpath == null)
            {
                rootpath = CaptureThisPathHelper.GetRootDir();
            }

            var appConfigFileInfo = new System.IO.FileInfo(System.IO.Path.Combine(rootpath, configFileName));
            if (appConfigFileInfo.Exists)
            {
                DebugCTTools.WriteLine4Debug($"Found {configFileName} in {appConfigFileInfo.FullName} (Root-Path)");
                return appConfigFileInfo.FullName;
            }

            var clientConfigFileInfo = new System.IO.FileInfo(System.IO.Path.Combine(rootpath, "Client", configFileName));
            if (clientConfigFileInfo.Exists)
            {
                DebugCTTools.WriteLine4Debug($"Found {configFileName} in {clientConfigFileInfo.FullName} (Client-Path)");
                return clientConfigFileInfo.FullName;
            }

            var serverConfigFileInfo = new System.IO.FileInfo(System.IO.Path.Combine(rootpath, "Server", configFileName));
            if (serverConfigFileInfo.Exists)
            {
                DebugCTTools.WriteLine4Debug($"Found {configFileName} in {serverConfigFileInfo.FullName} (Server-Path)");
                return serverConfigFileInfo.FullName;
            }

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string path = new Uri(assembly.GetName().CodeBase).AbsolutePath;
            var executionFileInfo = new System.IO.FileInfo(System.IO.Path.Combine(new System.IO.FileInfo(path).Directory.FullName, configFileName));
            if (executionFileInfo.Exists)
            {
                DebugCTTools.WriteLine4Debug($"Found {configFileName} in {executionFileInfo.FullName} (ExecutingAssembly)");
                return executionFileInfo.FullName;
            }

            return null;
        }

    }
}
