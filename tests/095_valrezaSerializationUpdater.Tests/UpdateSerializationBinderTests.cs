/*
 * Checks that UpdateSerializationBinder lets BinaryFormatter read a serialized object back as
 * another type. It does this either through a name-to-name map keyed on assembly-qualified names,
 * or through a name-to-type map for type names whose assembly can no longer be loaded. Rewrite
 * serializes with a plain formatter and deserializes with one that carries the binder, so each
 * test only varies the two maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace valreza.SerializationUpdater.Tests
{
    [Serializable]
    public class OldNote
    {
        public string Text;
    }

    [Serializable]
    public class NewNote
    {
        public string Text;
    }

    /// <summary>Writes itself under a type and assembly name that no longer exist, as rows of the old version hold them.</summary>
    [Serializable]
    public class RemovedNote : ISerializable
    {
        public string Text;

        /// <summary>
        /// Overwriting AssemblyName and FullTypeName makes the stream record these names instead of
        /// RemovedNote's own, so reading it back can only succeed through a mapping.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AssemblyName = "valreza.Removed, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            info.FullTypeName = "valreza.Removed.Note";
            info.AddValue("Text", Text);
        }
    }

    public class UpdateSerializationBinderTests
    {
        private static object Rewrite(object item, Dictionary<string, string> names, Dictionary<string, Type> types)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, item);
                // Serialize leaves the position at the end of the stream, and deserializing from
                // there would find no data.
                stream.Position = 0;
                return new BinaryFormatter { Binder = new UpdateSerializationBinder(names, types) }.Deserialize(stream);
            }
        }

        [Fact]
        public void MappedTypeNameIsReadAsTheNewType()
        {
            var names = new Dictionary<string, string> { { typeof(OldNote).AssemblyQualifiedName, typeof(NewNote).AssemblyQualifiedName } };

            // The type map is passed as null, so the name map alone must resolve OldNote to
            // NewNote.
            var item = Rewrite(new OldNote { Text = "Rechnung" }, names, null);

            Assert.Equal("Rechnung", Assert.IsType<NewNote>(item).Text);
        }

        [Fact]
        public void NameOfARemovedAssemblyIsReadThroughTheTypeMapping()
        {
            // The key is the full type name, a comma and space, then the assembly name, exactly as
            // GetObjectData wrote them.
            var types = new Dictionary<string, Type> { { "valreza.Removed.Note, valreza.Removed, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", typeof(NewNote) } };

            // The name map is empty rather than null here, so the type map has to resolve the
            // name.
            var item = Rewrite(new RemovedNote { Text = "Lieferschein" }, new Dictionary<string, string>(), types);

            Assert.Equal("Lieferschein", Assert.IsType<NewNote>(item).Text);
        }
    }
}
