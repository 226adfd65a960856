/*
 * Reads field values out of an XML document using the schema mapping selected by file type
 * version, and gathers all remaining element text as unmapped values keyed by a readable label. A
 * run first parses the bytes with external resolution disabled and builds a namespace manager from
 * the root element's declarations. It then runs a header pass, an optional line-item pass and
 * finally an unmapped pass, all writing into one shared results object. The passes also
 * communicate through the XmlDocument itself: they add Visited, InternalPostionNumber and
 * OriginalPositionNumber attributes that later steps read, so the unmapped pass must run last. A
 * second entry point returns all trimmed non-blank text of a document joined by spaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.ElectronicDataInterchange.Parser;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;
using valreza.Translation.Service;
using ikvm.extensions;
using Ninject;
// ReSharper disable once CheckNamespace
namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    public class XmlFreeformRecognition : IXmlFreeformRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlFreeformRecognition));
        /// <summary>
        /// Resolved from the container when an instance is created; GenerateHumanReadableLabel uses
        /// it to translate the dotted element path of unmapped values.
        /// </summary>
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        
        public SchemaMapperResultsPerFieldInternalName GetValuesFromXmlFile(byte[] xmlFile, valreza.CaptureThis.Common.Enums.FileTypeVersion fileTypeVersion, bool deactivateLineItems)
        {
            using (var inputMemoryStream = new MemoryStream(xmlFile))
            {
                var xmlDocument = new XmlDocument();
                // With no resolver, external references such as DTDs are not fetched while
                // loading; malformed XML throws out of this method because there is no catch here.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputMemoryStream);
                var valuesFromXmlFile = GetValuesFromXmlFile(xmlDocument,fileTypeVersion, deactivateLineItems);
                return valuesFromXmlFile;
            }
        }

        /// <summary>
        /// The passed document is modified in place: the passes add marker attributes to the
        /// elements they touch, so a caller reusing the document will see them.
        /// </summary>
        public SchemaMapperResultsPerFieldInternalName GetValuesFromXmlFile(XmlDocument xmlDocument, valreza.CaptureThis.Common.Enums.FileTypeVersion fileTypeVersion, bool deactivateLineItems)
        {
            SchemaMapperResultsPerFieldInternalName schemaMapperResults = new SchemaMapperResultsPerFieldInternalName();
            SchemaMappings schemaMappings = new SchemaMappings();
            CaptureThisToEdiMapping mapping = schemaMappings.GetMapping(fileTypeVersion);

            // An unsupported file type version is only logged, and the caller gets an empty
            // results object instead of an exception.
            if (mapping == null)
            {
                _log.ErrorFormatOrConsole($"Für die XML-Datei mit dem Typen/Version: '{fileTypeVersion}' kann keine " +
                                          "XML Freiform Erkennung ausgeführt werden, weil das Format noch nicht unterstützt wird.");
                return schemaMapperResults;
            }

            var parserFactory = new ParserFactory();

            // workaround to determine root document's namespace for elements without namespace prefix, because they aren't included in default selecting xpath
            var xmlNamespaceManager = GenerateNamespaceManagerFromNode(xmlDocument.DocumentElement);

            // Header mappings run first over the whole document, so the nodes they match are
            // already marked Visited before line items and unmapped values are read.
            var captureThisFieldMappings = mapping.GetFieldMappingsForHeadValues();
            GetValuesFromXmlByMapping(xmlDocument, captureThisFieldMappings, mapping, xmlNamespaceManager, parserFactory, schemaMapperResults);

            if (!deactivateLineItems)
            {
                var captureThisFieldMappingsForLineItems = mapping.GetFieldMappingsForLineItems();
                GetLineItemsFromXmlByMapping(xmlDocument, captureThisFieldMappingsForLineItems, mapping, xmlNamespaceManager, parserFactory, schemaMapperResults);
            }

            // Must stay after both mapping passes, because it skips every element marked Visited
            // and reads the position attributes written by the line-item pass.
            CollectUnmappedXmlValues(xmlDocument, mapping, xmlNamespaceManager, parserFactory, schemaMapperResults);

            return schemaMapperResults;
        }

        /// <summary>
        /// Evaluates each XPath of each mapped schema field against the whole document, parses
        /// every non-blank match and adds it under the internal field name. It returns the same
        /// results object it was given, which the caller ignores.
        /// </summary>
        private static SchemaMapperResultsPerFieldInternalName GetValuesFromXmlByMapping(XmlDocument xmlDocument, CaptureThisFieldMapping[] captureThisFieldMappings, CaptureThisToEdiMapping mapping,
                                                                                         XmlNamespaceManager xmlNamespaceManager, IParserFactory parserFactory, SchemaMapperResultsPerFieldInternalName mappingResultses)
        {
            // The PositionNumber mapping, if present among these mappings, serves as the source
            // for looking up the line position of other line-item fields found in this pass.
            var schemaFieldForPositionNo = captureThisFieldMappings.FirstOrDefault(x => x.InternalFieldName == "PositionNumber");
            var schemaFieldForPosition = schemaFieldForPositionNo != null ? mapping.GetSchemaFieldByName(schemaFieldForPositionNo?.SchemaFieldName) : null;

            foreach (var currentCaptureThisFieldMapping in captureThisFieldMappings)
            {
                var currentSchemaField = mapping.GetSchemaFieldByName(currentCaptureThisFieldMapping.SchemaFieldName);

                foreach (string currentXpath in currentSchemaField.XPaths)
                    try
                    {
                        // An invalid XPath or an unregistered prefix throws here; the outer catch
                        // logs it at debug level and moves on to the next XPath of the field.
                        XmlNodeList currentSubNodes = xmlDocument.SelectNodes(currentXpath, xmlNamespaceManager);
                        foreach (XmlNode currentSubNode in currentSubNodes)
                            try
                            {
                                // Marking happens before parsing, so a node whose value fails to
                                // parse is still excluded later from the unmapped values. Text and
                                // attribute matches have no attribute collection and are left
                                // unmarked.
                                MarkNodeAsVisited(xmlDocument, currentSubNode);

                                // ReSharper disable once PossibleNullReferenceException
                                if (!string.IsNullOrWhiteSpace(currentSubNode?.InnerText))
                                {
                                    var schemaResult = new SchemaMapperResult(currentCaptureThisFieldMapping.InternalFieldName);
                                    // A parser is created for every matched node from the full
                                    // name stored on the schema field; its Parse result becomes
                                    // the stored value.
                                    var parser = parserFactory.CreateParserByFullName(currentSchemaField.ParserFullName);
                                    schemaResult.Value = parser.Parse(currentSubNode.InnerText);
                                    schemaResult.IsLineItemField = currentCaptureThisFieldMapping.IsLineItemField;

                                    if (currentCaptureThisFieldMapping.IsLineItemField)
                                    {
                                        string xpath = XmlTools.GetXPath(currentSubNode);
                                        schemaResult.XPath = xpath;

                                        if (currentCaptureThisFieldMapping.InternalFieldName == "PositionNumber")
                                        {
                                            // A position number field gives its own parsed value
                                            // as its line position; a null value becomes an empty
                                            // string.
                                            schemaResult.LinePositionNo = schemaResult.Value?.ToString() ?? "";
                                        }
                                        else
                                        {
                                            if (schemaFieldForPosition != null)
                                            {
                                                // The boolean result is ignored: on failure the out
                                                // value holds "unknown position no" or "error by
                                                // reading position no", and that text is stored as
                                                // the line position.
                                                TryGetLinePosition(currentSubNode, currentXpath, schemaFieldForPosition, parserFactory, out var position);
                                                schemaResult.LinePositionNo = position;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string xpath = XmlTools.GetXPath(currentSubNode);
                                        schemaResult.XPath = xpath;
                                    }

                                    mappingResultses.AddSchemaMapperResult(schemaResult.InternalFieldName, schemaResult);
                                }
                            }
                            catch (Exception e)
                            {
                                // ReSharper disable once PossibleNullReferenceException
                                _log.ErrorFormatOrConsole($"Error on XmlNode '{currentSubNode.InnerText}' on XPath {currentXpath} for {currentCaptureThisFieldMapping}" + $" (Details: {e})");
                            }
                    }
                    catch (Exception e)
                    {
                        _log.Debug($"Error on {currentXpath} for {currentCaptureThisFieldMapping}" + $" (Details: {e})");
                    }
            }

            return mappingResultses;
        }

        /// <summary>
        /// Treats each node matched by a Position section XPath as one line item and extracts its
        /// line-item fields relative to that node. Line items are numbered from 1 in the order
        /// found; the numbering continues across all section XPaths, so two lines under the first
        /// XPath and one under the second get 1, 2 and 3.
        /// </summary>
        private static void GetLineItemsFromXmlByMapping(XmlDocument xmlDocument, CaptureThisFieldMapping[] captureThisFieldMappings, CaptureThisToEdiMapping mapping,
                                                         XmlNamespaceManager xmlNamespaceManager, IParserFactory parserFactory, SchemaMapperResultsPerFieldInternalName mappingResultses)
        {
            var currentSchemaXPaths = mapping.GetSchemaSectionXPaths(SchemaSectionType.Position);
            var internalPositionNo = 0;

            foreach (string sectionXPath in currentSchemaXPaths)
                try
                {
                    // "/ubl:Invoice/cac:InvoiceLine"
                    var xmlNodeList = xmlDocument.SelectNodes(sectionXPath, xmlNamespaceManager);
                    if (xmlNodeList == null)
                        continue;
                    foreach (var xmlNode in xmlNodeList.Cast<XmlNode>())
                    {
                        internalPositionNo++;
                        // Tags the whole line subtree before extracting fields, because
                        // SetOriginalPositionNumberAttribute and the unmapped pass both rely on
                        // the InternalPostionNumber attributes written here.
                        MarkNodeTreeWithInternalPositionNumber(xmlDocument, xmlNode, internalPositionNo);

                        foreach (var currentCaptureThisFieldMapping in captureThisFieldMappings)
                        {
                            // Header fields are skipped even if they appear in the passed list;
                            // only line-item mappings are evaluated per line.
                            if (!currentCaptureThisFieldMapping.IsLineItemField)
                                continue;

                            var currentSchemaField = mapping.GetSchemaFieldByName(currentCaptureThisFieldMapping.SchemaFieldName);

                            // Only field XPaths that start with the section XPath as plain text
                            // are used; others cannot be evaluated relative to the line node and
                            // are ignored here.
                            foreach (string globalXpath in currentSchemaField.XPaths.Where(x => x.StartsWith(sectionXPath)))
                            {
                                // "/cac:InvoiceLine/cac:Item/cbc:Name"
                                var localXpath = "." + globalXpath.TrimPrefix(sectionXPath);
                                var xmlSubNodes = xmlNode.SelectNodes(localXpath, xmlNamespaceManager);
                                foreach (XmlNode currentSubNode in xmlSubNodes)
                                    try
                                    {
                                        MarkNodeAsVisited(xmlDocument, currentSubNode);

                                        if (!string.IsNullOrWhiteSpace(currentSubNode?.InnerText))
                                        {
                                            // Unlike the header pass, the line position is the
                                            // internal counter, not the number written in the
                                            // document; the document's number is attached
                                            // afterwards as OriginalPositionNumber.
                                            var schemaResult = new SchemaMapperResult(currentCaptureThisFieldMapping.InternalFieldName) {IsLineItemField = true};
                                            var parser = parserFactory.CreateParserByFullName(currentSchemaField.ParserFullName);
                                            schemaResult.Value = parser.Parse(currentSubNode.InnerText);
                                            var xpath = XmlTools.GetXPath(currentSubNode);
                                            schemaResult.XPath = xpath;
                                            schemaResult.LinePositionNo = internalPositionNo.ToString() ?? "";

                                            // Stored per line under the internal number, which
                                            // SetOriginalPositionNumberAttribute then uses to find
                                            // this line's PositionNumber result.
                                            mappingResultses.AddLineItem(internalPositionNo, schemaResult.InternalFieldName, schemaResult);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A parse failure affects only this node; the node stays
                                        // marked Visited and the remaining nodes and fields of the
                                        // line are still processed.
                                        _log.Debug($"Error on {sectionXPath} for {currentCaptureThisFieldMapping}" + $" (Details: {e})");
                                    }
                            }
                        }

                        // read original position number after InternalPostionNumber tagging was done
                        // only add XML Attribute if indentified position number differs from position number in source document
                        SetOriginalPositionNumberAttribute(xmlDocument, xmlNamespaceManager, mappingResultses, internalPositionNo, xmlNode);
                    }
                }
                catch (Exception e)
                {
                    // A failing section XPath aborts only that section; numbers already handed out
                    // are kept and the counter continues with the next section.
                    _log.Debug($"Error on {sectionXPath} (Details: {e})");
                }
        }

        /// <summary>
        /// Copies this line's parsed PositionNumber into an OriginalPositionNumber attribute on the
        /// tagged elements of the line. The attribute is written whenever a non-blank value exists,
        /// even if it equals the internal number; TryGetPositionNumber later collapses equal pairs
        /// into one value.
        /// </summary>
        private static void SetOriginalPositionNumberAttribute(XmlDocument xmlDocument, XmlNamespaceManager xmlNamespaceManager, SchemaMapperResultsPerFieldInternalName mappingResultses,
                                                               int internalPositionNo, XmlNode positionNode)
        {
            // Lines for which no field produced a result, and lines without a PositionNumber
            // result, are left without the attribute.
            if (!mappingResultses.LineItems.ContainsKey(internalPositionNo))
            {
                return;
            }

            if (!mappingResultses.LineItems[internalPositionNo].TryGetValue("PositionNumber", out var positionNumberMappingResults))
                return;

            // When several nodes of one line matched the position field, only the first result
            // counts.
            var positionNumberMappingResult = positionNumberMappingResults.FirstOrDefault();
            if (positionNumberMappingResult is null)
                return;

            string readPositionNo = positionNumberMappingResult.Value.ToString();
            if (string.IsNullOrWhiteSpace(readPositionNo))
                return;

            // mark only elements with attribute InternalPostionNumber (not label elements with no text value)
            var positionNodes = positionNode.SelectNodes(".//*[@InternalPostionNumber]", xmlNamespaceManager);
            foreach (XmlNode currentNode in positionNodes)
            {
                XmlAttribute attributeOriginPosNo = currentNode.Attributes["OriginalPositionNumber"];
                if (attributeOriginPosNo == null)
                {
                    attributeOriginPosNo = xmlDocument.CreateAttribute("OriginalPositionNumber");
                    currentNode.Attributes.Append(attributeOriginPosNo);
                }

                // An existing attribute is overwritten, so the value always reflects the latest
                // pass over this line.
                attributeOriginPosNo.Value = readPositionNo;
            }
        }

        /// <summary>
        /// Method to determine the line position number of a mapping result.
        /// </summary>
        /// <param name="currentSubNode"></param>
        /// <param name="currentXpath"></param>
        /// <param name="schemaFieldForPositionNo"></param>
        /// <param name="parserFactory"></param>
        /// <param name="position"></param>
        /// <returns>True: Position No. found, False: Position No. not found.</returns>
        private static bool TryGetLinePosition(XmlNode currentSubNode, string currentXpath, SchemaField schemaFieldForPositionNo, IParserFactory parserFactory, out string position)
        {
            try
            {
                // schemaFieldForPosition currently corresponds to a XPath definition PositionNumber in XML-Mapping definition
                position = string.Empty;
                if (schemaFieldForPositionNo != null)
                {
                    // note that the position number xpaths do not necessarily have to correspond to the execution context of the
                    // currentSubNode but can also instead require a relative and as such part undefined xpath, because they may already
                    // be part of a line item field mapping already, that interrupted that context
                    foreach (string currentPositionXpath in schemaFieldForPositionNo.XPaths)
                    {
                        // For each position XPath, XmlTools yields an ancestor of the current node
                        // that both XPaths share, plus the part of the position XPath below that
                        // shared part; the value is then read relative to that ancestor.
                        var xmlNode = XmlTools.FindCommonAncestor(currentSubNode, currentPositionXpath, currentXpath);
                        if (xmlNode != null)
                        {
                            XmlTools.RemoveCommonXPath(currentPositionXpath, currentXpath, out var remainingXPath, out _);
                            if (!string.IsNullOrWhiteSpace(remainingXPath))
                            {
                                // Namespaces are collected from the ancestor's full scope rather
                                // than the root-only manager, so prefixes declared below the root
                                // element also resolve here.
                                var namespaceManager = new XmlNamespaceManager(xmlNode.OwnerDocument?.NameTable ?? new NameTable());
                                foreach (var scopedNamespace in xmlNode.CreateNavigator().GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
                                    namespaceManager.AddNamespace(scopedNamespace.Key, scopedNamespace.Value);
                                // Leading slashes are trimmed so the remainder is evaluated
                                // relative to the ancestor, for example "/cbc:ID" becomes the
                                // child step "cbc:ID".
                                XmlNodeList subNodes = xmlNode.SelectNodes(remainingXPath.TrimStart('/'), namespaceManager);
                                // Zero or several matches both count as not found: the error is
                                // logged and the next position XPath is tried; the first non-blank
                                // parsed value wins.
                                if (subNodes != null && subNodes.Count == 1)
                                {
                                    var positionNode = subNodes.Item(0);
                                    if (positionNode != null)
                                    {
                                        var parser = parserFactory.CreateParserByFullName(schemaFieldForPositionNo.ParserFullName);
                                        string positionValue = parser.Parse(positionNode.InnerText).ToStringByDefaultFormat();
                                        if (!string.IsNullOrWhiteSpace(positionValue))
                                        {
                                            position = positionValue;
                                            break;
                                        }
                                    }
                                }
                                else
                                    _log.ErrorFormatOrConsole($"Element für XPath: {remainingXPath} nicht gefunden");
                            }
                        }
                    }
                }

                // A blank result is replaced by placeholder text rather than left empty, so
                // callers that ignore the return value still store a visible marker.
                if (string.IsNullOrWhiteSpace(position))
                {
                    position = "unknown position no";
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                _log.ErrorFormatOrConsole(e.ToString());
                position = "error by reading position no";
                return false;
            }
        }

        /// <summary>
        /// Unlike GetValuesFromXmlFile, a load or parse failure is logged and returns an empty
        /// string instead of propagating.
        /// </summary>
        public string GetFulltext(byte[] xmlFile)
        {
            try
            {
                using (var inputMemoryStream = new MemoryStream(xmlFile))
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(inputMemoryStream);
                    return GetFulltext(xmlDocument);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                return string.Empty;
            }
        }

        public string GetFulltext(XmlDocument xmlDocument)
        {
            var allXmlValues = GetAllXmlValues(xmlDocument);
            // For example, "<a><b> x </b><c>y</c></a>" yields "x y", since each text value is
            // trimmed before joining.
            return string.Join(" ", allXmlValues);
        }

        public IList<string> GetAllXmlValues(XmlDocument xmlDocument)
        {
            try
            {
                XDocument xDocument;
                using (var nodeReader = new XmlNodeReader(xmlDocument))
                {
                    // The document is copied into LINQ to XML only for reading; the XmlDocument
                    // itself is left unchanged.
                    xDocument = XDocument.Load(nodeReader);
                }

                // CDATA nodes count as XText and are included as well; text directly inside an
                // element with a mimeCode attribute is skipped, matching the filter in
                // CollectUnmappedXmlValues.
                var result = xDocument.DescendantNodes().OfType<XText>().Where(textNode => !string.IsNullOrWhiteSpace(textNode.Value) && textNode.Parent?.Attribute("mimeCode") == null)
                                      .Select(t => t.Value.Trim())
                                      .Where(text => !string.IsNullOrWhiteSpace(text)).ToList();
                return result;
            }
            catch (Exception e)
            {
                _log.Error(e);
                // Any failure yields an empty list, so GetFulltext then returns an empty string.
                return new List<string>();
            }
        }

        #region Helpers

        /// <summary>
        ///     Create an <see cref="XmlNamespaceManager" /> with the default namespaces of any XML node.
        /// </summary>
        /// <param name="node">The XML node where default namespaces of the document should be obtained.</param>
        /// <returns><see cref="XmlNamespaceManager" /> with all default namespaces of <paramref name="node" />.</returns>
        private XmlNamespaceManager GenerateNamespaceManagerFromNode(XmlNode node)
        {
            // For the document element neither condition holds, so the caller always receives a
            // manager, even if it registers no namespaces.
            if (node.OwnerDocument == null || node.Attributes == null)
                return null;

            var xmlNamespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            // Only declarations written on this node itself are read; namespaces declared on
            // descendants are not registered.
            foreach (XmlAttribute docNamespaces in node.Attributes)
            {
                if (docNamespaces.Prefix == "xmlns")
                    xmlNamespaceManager.AddNamespace(docNamespaces.LocalName, docNamespaces.Value);
                else if (docNamespaces.Name == "xmlns")
                    xmlNamespaceManager.AddNamespace(string.Empty, docNamespaces.Value);
            }

            return xmlNamespaceManager;
        }

        /// <summary>
        /// Sets Visited="true" on an element, adding the attribute if missing; nodes without an
        /// attribute collection, such as text or attribute nodes, are left unchanged.
        /// </summary>
        private static void MarkNodeAsVisited(XmlDocument xmlDocument, XmlNode node)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (node?.Attributes == null)
                return;

            XmlAttribute attributeVisited = node.Attributes["Visited"];
            if (attributeVisited == null)
            {
                attributeVisited = xmlDocument.CreateAttribute("Visited");
                node.Attributes.Append(attributeVisited);
            }

            attributeVisited.Value = "true";
        }

        /// <summary>
        /// Tags only leaf elements with text, for example &lt;cbc:Name&gt;Pen&lt;/cbc:Name&gt;,
        /// with the line's internal number; container elements get no attribute.
        /// </summary>
        private static void MarkNodeWithInternalPostionNumber(XmlDocument xmlDocument, XmlNode node, int internalPostionNumber)
        {
            // ignore empty "label" tags w/o text value to avoid representing them in later UI display as "Optical Character Recognition" irrelevant values
            if (!HasDirectTextValue(node))
                return;

            XmlAttribute attributeVisited = node.Attributes["InternalPostionNumber"];
            if (attributeVisited == null)
            {
                attributeVisited = xmlDocument.CreateAttribute("InternalPostionNumber");
                node.Attributes.Append(attributeVisited);
            }

            attributeVisited.Value = internalPostionNumber.ToString();
        }

        /// <summary>
        /// Recurses depth-first through element children only, so every leaf element with text in
        /// the line subtree carries the same internal number.
        /// </summary>
        private static void MarkNodeTreeWithInternalPositionNumber(XmlDocument xmlDocument, XmlNode positionNode, int internalPositionNumber)
        {
            MarkNodeWithInternalPostionNumber(xmlDocument, positionNode, internalPositionNumber);

            foreach (XmlNode childNode in positionNode.ChildNodes)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                    continue;
                MarkNodeTreeWithInternalPositionNumber(xmlDocument, childNode, internalPositionNumber);
            }
        }

        /// <summary>
        /// True only for an element without element children and with non-blank text. For
        /// &lt;cac:Item&gt;&lt;cbc:Name&gt;Pen&lt;/cbc:Name&gt;&lt;/cac:Item&gt; it is false even
        /// though InnerText is "Pen"; any element child, even an empty one, makes it false.
        /// </summary>
        public static bool HasDirectTextValue(XmlNode node)
        {
            if (node is null)
            {
                return false;
            }

            bool hasChildNodeWithText = node.ChildNodes.OfType<XmlElement>().Any();

            if (hasChildNodeWithText)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(node.InnerText);
        }

        /// <summary>
        /// Records every element with text that no mapping pass marked Visited, keyed by a
        /// translated dotted label and, when the element carries position attributes, tagged with
        /// its line position.
        /// </summary>
        private void CollectUnmappedXmlValues(XmlDocument xmlDocument, CaptureThisToEdiMapping mapping, XmlNamespaceManager xmlNamespaceManager, IParserFactory parserFactory, SchemaMapperResultsPerFieldInternalName results)
        {
            try
            {
                // The PositionNumber mapping only serves as a switch here: without it, unmapped
                // values get no line position even if position attributes exist.
                var positionNumberMapping = mapping.GetFieldMappingsForLineItems()?
                    .FirstOrDefault(x => x.InternalFieldName == "PositionNumber");

                var positionSchemaForLocalXPath = positionNumberMapping != null
                    ? mapping.GetSchemaFieldByName(positionNumberMapping.SchemaFieldName)
                    : null;

                // In XPath 1.0, text() in this test means the element's first text child, so an
                // element whose first text node is whitespace is not selected; InnerText below
                // still includes the text of descendants.
                var xmlNodeList = xmlDocument.SelectNodes("//*[normalize-space(text())]", xmlNamespaceManager);
                if (xmlNodeList == null)
                {
                    return;
                }

                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    if (xmlNode?.Attributes == null)
                    {
                        continue;
                    }

                    if (xmlNode.Attributes.GetNamedItem("Visited")?.Value == "true")
                        continue;

                    if (xmlNode.Attributes.GetNamedItem("mimeCode") != null)
                        continue;

                    string text = xmlNode.InnerText.Trim();
                    if (string.IsNullOrWhiteSpace(text))
                        continue;

                    // The path only acts as a filter: elements whose path comes back blank are
                    // skipped, and the path itself is not stored.
                    string xpath = XmlTools.GetXPath(xmlNode, true);
                    if (string.IsNullOrWhiteSpace(xpath))
                        continue;

                    var unmappedValue = new UnmappedXmlValue(text);
                    var positionFound = false;
                    if (positionSchemaForLocalXPath != null)
                    {
                        // Position attributes exist only on elements tagged during the line-item
                        // pass; all other elements remain header-level values.
                        positionFound = TryGetPositionNumber(xmlNode, out string lineNo);
                        if (positionFound)
                        {
                            unmappedValue.IsLineItemField = true;
                            // ReSharper disable once PossibleNullReferenceException
                            unmappedValue.LinePositionNo = lineNo.toString();
                        }
                    }

                    var xpathText = GenerateHumanReadableLabel(xmlNode);

                    if (!string.IsNullOrWhiteSpace(xpathText))
                    {
                        // Elements with the same element path produce the same label and are all
                        // passed under that key.
                        results.AddUnmappedValue(xpathText, unmappedValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole collection; values added before it remain in the
                // results.
                _log.Error($"CollectUnmappedXmlValues failed: {ex}");
            }
        }

        /// <summary>
        /// Combines the document's own line number and the internal counter from the element's
        /// attributes. For example, original "10" with internal "1" gives "10 (1)", both "1" gives
        /// "1", and only internal "2" gives "2".
        /// </summary>
        private static bool TryGetPositionNumber(XmlNode node, out string positionNumber)
        {
            positionNumber = string.Empty;

            if (node?.Attributes == null)
            {
                return false;
            }

            var originalPositionNumber = node.Attributes["OriginalPositionNumber"]?.Value;
            var internalPositionNumber = node.Attributes["InternalPostionNumber"]?.Value;

            originalPositionNumber = string.IsNullOrWhiteSpace(originalPositionNumber) ? null : originalPositionNumber.Trim();
            internalPositionNumber = string.IsNullOrWhiteSpace(internalPositionNumber) ? null : internalPositionNumber.Trim();

            if (originalPositionNumber is null && internalPositionNumber is null)
            {
                return false;
            }

            if (originalPositionNumber is null)
            {
                positionNumber = internalPositionNumber;
                return true;
            }

            if (internalPositionNumber is null)
            {
                positionNumber = originalPositionNumber;
                return true;
            }

            // Equal values, compared ignoring case, are shown once instead of in the "original
            // (internal)" form.
            if (string.Equals(originalPositionNumber, internalPositionNumber, StringComparison.OrdinalIgnoreCase))
            {
                positionNumber = originalPositionNumber;
                return true;
            }

            positionNumber = $"{originalPositionNumber} ({internalPositionNumber})";
            return true;
        }

        /// <summary>
        /// Builds a dotted key from the local names of the element and all its element ancestors,
        /// outermost first. For example, a Name element below /Invoice/InvoiceLine/Item gives
        /// "Invoice.InvoiceLine.Item.Name", which is then translated.
        /// </summary>
        private string GenerateHumanReadableLabel(XmlNode xmlNode)
        {
            if (xmlNode is null)
            {
                return string.Empty;
            }

            var labelSegments = new List<string>();
            var current = xmlNode;

            // Nur Parent-Knoten vom Typ XmlNodeType.Element werden verwendet
            while (current?.NodeType == XmlNodeType.Element)
            {
                var localName = current.LocalName;
                if (!string.IsNullOrWhiteSpace(localName))
                {
                    var label = NormalizeXmlNodeText(localName);
                    if (!string.IsNullOrWhiteSpace(label))
                    {
                        labelSegments.Add(label);
                    }
                }

                current = current.ParentNode;

                // Non-element parents are skipped; the document node has no element parent, so the
                // walk ends at the root element.
                while (current != null && current.NodeType != XmlNodeType.Element)
                {
                    current = current.ParentNode;
                }
            }

            if (labelSegments.Count == 0) return string.Empty;

            // Reihenfolge umkehren, weil wir von innen nach außen iteriert haben
            labelSegments.Reverse();
            
            var rawKey = string.Join(".", labelSegments);
            var translated = _translationService.Translate(rawKey);
            // A blank translation falls back to the untranslated dotted key, so a label is never
            // lost.
            return string.IsNullOrWhiteSpace(translated) ? rawKey : translated;
        }

        /// <summary>
        /// Removes the xml namespace prefix from the given name. 
        /// </summary>
        /// <param name="xmlNodeName"></param>
        /// <returns></returns>
        private static string NormalizeXmlNodeText(string xmlNodeName)
        {
            // Blank input gives an empty string, which the caller treats as no label segment.
            if (string.IsNullOrWhiteSpace(xmlNodeName))
            {
                return string.Empty;
            }

            var colonIndex = xmlNodeName.IndexOf(':');
            // "cbc:Name" becomes "Name"; a name without a colon, or one ending in a colon such as
            // "abc:", is returned unchanged.
            if (colonIndex >= 0 && colonIndex < xmlNodeName.Length - 1)
            {
                xmlNodeName = xmlNodeName.Substring(colonIndex + 1);
            }

            return xmlNodeName;
        }

        #endregion
    }
}
