/*
 * Validates XML files against an XSD and builds or compares XPath strings for XmlDocument nodes.
 * Validation writes its messages to Errors and Warnings and clears both at the start, so they
 * always describe the last run. The one-argument overload finds the schema reference among the
 * root attributes. The static helpers build a path by recursing from a node up to the document,
 * and find a shared ancestor either through parent links or from the name in two paths' common
 * leading segments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public class XmlTools
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlTools));

        private List<string> _errors = new List<string>();

        public List<string> Errors
        {
            // A null set through the setter is replaced by a new list on the next read, so the
            // getter never returns null.
            get { return _errors ?? (_errors = new List<string>()); }
            set { _errors = value; }
        }

        private List<string> _warnings = new List<string>();

        public List<string> Warnings
        {
            get { return _warnings ?? (_warnings = new List<string>()); }
            set { _warnings = value; }
        }
       
        public bool IsXmlFileValid(string xmlFile)
        {
            //try to find xsd file in xml:
            var xDoc = XDocument.Load(xmlFile);
            string targetNamespace = null;
            string xsdFile = null;
            // Uses the first root attribute whose value ends in ".xsd" or whose name ends in
            // "schemaLocation". The document is loaded before this point, so a missing or
            // malformed file throws before the later file checks.
            foreach (var attr in xDoc.Root.Attributes().ToArray())
            {
                var attrValue = attr.Value;
                if (attrValue.EndsWith(".xsd") || attr.Name.LocalName.EndsWith("schemaLocation"))
                {
                    //get default namespace and uri to xsd file
                    var idx = attrValue.IndexOf(' ');
                    // For example, "urn:orders orders.xsd" gives namespace "urn:orders" and file
                    // "orders.xsd"; a value without a space is used whole as the file.
                    if (idx < 0)
                    {
                        xsdFile = attrValue.Trim();
                    }
                    else
                    {
                        targetNamespace = attrValue.Substring(0,idx).Trim();
                        xsdFile = attrValue.Substring(idx).Trim();
                    }

                    break;
                }
            }

            // With no match, both values stay null and the file is read without any schema added.
            return IsXmlFileValid(xmlFile, xsdFile, targetNamespace);
        }
        public bool IsXmlFileValid(string xmlFile, string xsdFile, string targetNamespace)
        {
            try
            {
               
                Errors.Clear();
                Warnings.Clear();
                // Missing files are recorded in Errors and then rethrown by the handler below; any
                // other exception is only recorded, which makes the result false.
                if (!File.Exists(xmlFile)) throw new FileNotFoundException(xmlFile);

                var xmlReaderSettings = new XmlReaderSettings();

                if (!string.IsNullOrWhiteSpace(xsdFile))
                {
                    if (!File.Exists(xsdFile)) throw new FileNotFoundException(xsdFile);

                    var myschemas = new XmlSchemaSet();
                    // An unreadable or invalid XSD throws here and is recorded by the general
                    // handler.
                    myschemas.Add(targetNamespace, xsdFile);

                    xmlReaderSettings.Schemas.Add(myschemas);
                }

                xmlReaderSettings.ValidationType = ValidationType.Schema;
                xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationEventHandler);
                using (XmlReader xmlReader = XmlReader.Create(xmlFile, xmlReaderSettings))
                {
                    try
                    {
                        // Reading every node drives validation. Schema problems arrive through
                        // ValidationEventHandler, while a well-formedness failure stops reading
                        // with an XmlException that is recorded here.
                        while (xmlReader.Read()) { }
                    }
                    catch (XmlException e)
                    {
                        _log.Error(e);
                        Errors.Add(e.Message);
                    }
                }
                xmlReaderSettings.ValidationEventHandler -= new ValidationEventHandler(ValidationEventHandler);
            }
            catch (FileNotFoundException fnfEx)
            {
                Errors.Add(fnfEx.Message);
                throw fnfEx;
            }
            catch (Exception ex)
            {
                Errors.Add(ex.Message);
            }

            // Only errors decide the result; warnings are kept but never make a file invalid.
            return Errors.Count == 0;
        }

        private void ValidationEventHandler(Object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Warning)
            {
                _log.Warn(e.Message);
                Warnings.Add(e.Message);
            }
            else if (e.Severity == XmlSeverityType.Error)
            {
                _log.Error(e.Message);
                Errors.Add(e.Message);
            }
        }

        public static XmlNode FindCommonAncestor(XmlNode currentSubNode, string xPath1, string xPath2)
        {
            var commendXPart1 = GetCommonXPath(xPath1, xPath2);
            var parts = commendXPart1.Split('/');
            var parentTagName = parts.Last();

            var idx = parentTagName.IndexOf('\'');
            parentTagName = idx >= 0 ? parentTagName.Substring(parentTagName.IndexOf('\'')) : string.Empty;
            parentTagName = parentTagName.Trim(']');
            parentTagName = parentTagName.Trim('\'');

            var curNode = currentSubNode.ParentNode;
            // The walk starts at the parent, so currentSubNode itself is never returned; null
            // means no ancestor has that local name.
            while (curNode != null && curNode.LocalName != parentTagName)
            {
                curNode = curNode.ParentNode;

            }
            return curNode;
        }


        public static XmlNode FindCommonAncestor(XmlDocument doc, string xpath1, string xpath2)
        {

            var node1 = doc.SelectSingleNode(xpath1);
            var node2 = doc.SelectSingleNode(xpath2);

            if (node1 == null || node2 == null)
            {
                return null;
            }

            // Collect all ancestor nodes of node1
            var node1Ancestors = GetAncestors(node1).ToList();

            // Find the first ancestor of node2 that is also an ancestor of node1
            XmlNode commonAncestor = null;
            // Both walks start at the parents, so neither selected node is returned itself: if
            // node2 lies inside node1, node1's parent is the result. For attributes ParentNode is
            // null, so no ancestor is found.
            for (var tmp = node2.ParentNode; tmp != null; tmp = tmp.ParentNode)
            {
                if (!node1Ancestors.Contains(tmp)) continue;
                commonAncestor = tmp;
                break;
            }

            return commonAncestor;
        }

        private static IEnumerable<XmlNode> GetAncestors(XmlNode node)
        {
            for (var current = node.ParentNode; current != null; current = current.ParentNode)
            {
                yield return current;
            }
        }


        public static string GetXPath(XmlNode node)
        {
            var posiotionOfNode = 0;
            // Paths carry no sibling index; only the WithLinePosition overloads give back the
            // sibling position.
            return GetXPathCore(node, false, out posiotionOfNode);
        }

        public static string GetXPath(XmlNode node, bool namespaceIndependent)
        {
            var positionOfNode = 0;
            return GetXPathCore(node, false, namespaceIndependent, out positionOfNode);
        }

        public static string GetXPathWithLinePosition(XmlNode node, ref int positionOfNode)
        {
            // The incoming ref value is ignored and overwritten with the node's 1-based position
            // among same-named siblings, or 0 for attributes.
            return GetXPathCore(node, true, out positionOfNode);
        }

        public static string GetXPathWithLinePosition(XmlNode node, ref int positionOfNode, bool namespaceIndependent)
        {
            int idx;
            var path = GetXPathCore(node, true, namespaceIndependent, out idx);
            positionOfNode = idx;
            return path;
        }

        private static string GetXPathCore(XmlNode node, bool withLinePosition, out int positionOfNode)
        {
            return GetXPathCore(node, withLinePosition, false, out positionOfNode);
        }

        private static string GetXPathCore(XmlNode node, bool withLinePosition, bool namespaceIndependent, out int positionOfNode)
        {
            positionOfNode = 0;
            if (node == null)
                return null;
            if (node.NodeType == XmlNodeType.Document)
                return "/";

            // In the DOM an attribute's ParentNode is null, so its owner element is used as the
            // parent instead.
            XmlNode parentNode = node.NodeType == XmlNodeType.Attribute ? ((XmlAttribute)node).OwnerElement : node.ParentNode;
            var name = node.Name;

            bool hasSbi = false;

            //siblings with same name
            int idx = 0;
            int idx2 = 0;
            if (parentNode != null && node.NodeType != XmlNodeType.Attribute)
            {
                // Counts same-named siblings up to and including the node. For the second of three
                // <item> siblings, idx becomes 2, while idx2 counts all three and appears only in
                // the debug log.
                foreach (XmlNode sibling in parentNode.ChildNodes)
                {
                    if (sibling.Name == name)
                    {
                        idx++;

                        if (sibling == node)
                        {
                            break;
                        }
                        hasSbi = true;
                    }
                }

                foreach (XmlNode sibling in parentNode.ChildNodes)
                {
                    if (sibling.Name == name)
                    {
                        idx2++;
                        hasSbi = true;
                    }
                }

            }


            // The position returned by the parent call is overwritten at the end, so only this
            // node's own position reaches the caller.
            string parent = GetXPathCore(parentNode, withLinePosition, namespaceIndependent, out positionOfNode);

            string nodeName;
            if (namespaceIndependent)
            {
                switch (node.NodeType)
                {
                    case XmlNodeType.Element:
                        nodeName = "*[local-name()='" + node.LocalName + "']";
                        break;
                    case XmlNodeType.Attribute:
                        nodeName = "@*[local-name()='" + ((node as XmlAttribute)?.LocalName ?? node.LocalName) + "']";
                        break;
                    default:
                        nodeName = name;
                        break;
                }
            }
            else
            {
                nodeName = node.NodeType == XmlNodeType.Attribute ? "@" + name : name;
            }

            string result;
            if (namespaceIndependent)
            {
                if (parent == "/")
                {
                    result = parent + nodeName;
                }
                else
                {
                    result = parent + "/" + nodeName;
                }
            }
            else
            {
                result = parent + "/" + nodeName;
            }

            _log.Debug($"Found {result} of Head: {idx}/{idx2}");

            positionOfNode = idx;
            return result;
        }



        public static void RemoveCommonXPath(string xPath1, string xPath2, out string newXpath1, out string newXpath2)
        {
            var commonPath = GetCommonXPath(xPath1, xPath2);
            if (!string.IsNullOrWhiteSpace(commonPath))
            {
                // Removes the shared leading part by its length: "/a/b/c" and "/a/b/d" share
                // "/a/b" and become "/c" and "/d". When the first segments already differ, the
                // common part is "/", so "/a" and "/b" become "a" and "b".
                newXpath1 = xPath1.Remove(0, commonPath.Length);
                newXpath2 = xPath2.Remove(0, commonPath.Length);
            }
            else
            {
                // Identical paths, or one path being the leading part of the other, give an empty
                // common part and leave both paths unchanged.
                newXpath1 = xPath1;
                newXpath2 = xPath2;
            }
        }

        private static string GetCommonXPath(string xPath1, string xPath2)
        {
            // Empty entries are dropped, so "//a/b" and "/a/b" split the same way; the leading
            // slashes are taken from xPath1 alone.
            var firstParts = xPath1.Split(new [] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            var secondParts = xPath2.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            var minLength = Math.Min(firstParts.Length, secondParts.Length);
            for (int i = 0; i < minLength; i++)
            {
                if (firstParts[i] != secondParts[i])
                {
                    var result = firstParts.Take(i);
                    var prefix = xPath1.StartsWith("//") ? "//" : "/";
                    return $"{prefix}{string.Join("/", result)}"; 
                }
            }

            return string.Empty;
        }


        private static string GetCommonXPathDef(string xPath1, string xPath2)
        {
            // Compares characters rather than segments, so "/a/bc" and "/a/bd" give "/a/b"; the
            // result is empty when one string is a prefix of the other.
            var minLength = Math.Min(xPath1.Length, xPath2.Length);
            for (int i = 0; i < minLength; i++)
            {
                if (xPath1[i] != xPath2[i])
                {
                    return xPath1.Substring(0, i);
                }
            }

            return string.Empty;
        }
    }
}
