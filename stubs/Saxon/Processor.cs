// Stand-in for the Saxon-HE .NET API (Saxon.Api): Processor, XsltCompiler, XsltExecutable,
// XsltTransformer, DocumentBuilder, XdmNode and Serializer, the members that the callers use.
// The XSLT work is handed to System.Xml.Xsl.XslCompiledTransform, which runs XSLT 1.0 only:
// a stylesheet that needs XSLT 2.0 (as the published Schematron validation files do) fails to
// compile here with the XsltException of XslCompiledTransform. document() is enabled and resolved
// through InputXmlResolver; scripts are off.
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Saxon.Api
{
    public class Processor
    {
        public XsltCompiler NewXsltCompiler() => new XsltCompiler();

        public DocumentBuilder NewDocumentBuilder() => new DocumentBuilder();

        public Serializer NewSerializer() => new Serializer();
    }

    public class XsltCompiler
    {
        public XsltExecutable Compile(Stream stylesheet)
        {
            var transform = new XslCompiledTransform();
            using (var reader = XmlReader.Create(stylesheet))
            {
                transform.Load(reader, new XsltSettings(true, false), new XmlUrlResolver());
            }

            return new XsltExecutable(transform);
        }
    }

    public class XsltExecutable
    {
        private readonly XslCompiledTransform _transform;

        internal XsltExecutable(XslCompiledTransform transform)
        {
            _transform = transform;
        }

        public XsltTransformer Load() => new XsltTransformer(_transform);
    }

    public class XsltTransformer
    {
        private readonly XslCompiledTransform _transform;

        internal XsltTransformer(XslCompiledTransform transform)
        {
            _transform = transform;
        }

        public XmlResolver InputXmlResolver { get; set; }

        public XdmNode InitialContextNode { get; set; }

        public void Run(Serializer destination)
        {
            using (var writer = XmlWriter.Create(destination.OutputStream, _transform.OutputSettings))
            {
                _transform.Transform(InitialContextNode.Document, new XsltArgumentList(), writer, InputXmlResolver ?? new XmlUrlResolver());
            }
        }
    }

    public class DocumentBuilder
    {
        public XdmNode Build(XmlReader reader) => new XdmNode(new XPathDocument(reader));
    }

    public class XdmNode
    {
        internal XdmNode(XPathDocument document)
        {
            Document = document;
        }

        internal XPathDocument Document { get; }
    }

    public class Serializer
    {
        internal Stream OutputStream { get; private set; }

        public void SetOutputStream(Stream stream)
        {
            OutputStream = stream;
        }
    }
}
