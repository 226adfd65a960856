/*
 * Checks the XML object builder and the serializer using a Holder type with a dictionary, a list
 * of Holders and a marked string property. One test builds a Holder from a Property element whose
 * Key and Value children make one dictionary entry. The other serializes a Holder with one list
 * item and looks for that item's Label nested inside the Items property.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using valreza.Core.ObjectBuilder;
using valreza.Recognition;
using Xunit;

public class ObjectBuilderTests
{
    public class Holder
    {
        public Dictionary<string, int> Map { get; set; } = new Dictionary<string, int>();

        [SerializeToScript(typeof(Holder), true)]
        public List<Holder> Items { get; set; } = new List<Holder>();

        [SerializeToScript]
        public string Label { get; set; }
    }

    [Fact]
    public void ADictionaryEntryIsBuiltFromItsKeyAndValue()
    {
        var doc = new XmlDocument();
        // The Type attributes carry assembly-qualified names, and the Value element names int so
        // that its text 7 becomes a number.
        doc.LoadXml($"<Config><Property Name=\"Map\" Type=\"{typeof(Dictionary<string, int>).AssemblyQualifiedName}\"><Key Value=\"a\"/>"
            + $"<Value Type=\"{typeof(int).AssemblyQualifiedName}\" Value=\"7\"/></Property></Config>");

        var holder = ObjectBuilderBaseFactory.BuildUp<Holder>(doc.DocumentElement, typeof(Holder));

        Assert.Equal(7, holder.Map["a"]);
    }

    [Fact]
    public void EachItemOfAListWithPropertiesIsWrittenWithItsOwnValues()
    {
        var file = Path.GetTempFileName();
        ObjectSerializer.Serialize(file, "Config", "Config", new Holder { Items = { new Holder { Label = "erstes" } } });

        var doc = new XmlDocument();
        doc.Load(file);
        Assert.NotNull(doc.SelectSingleNode("//Property[@Name='Items']/Value/Property[@Name='Label' and @Value='erstes']"));
    }
}
