/*
 * Reads tagged values from a text file belonging to an incoming document and stores them as fields
 * on the document container. Process derives that file's name from the container's origin hint and
 * aborts when it is absent. It then passes a fixed list of tag names to
 * GetPropertiesFromInputFile, which tests every line against one pattern per tag.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Torderel
{
    [Programmability("Stapel Informationen setzen", 999999)]
    [System.Obsolete("Kann nach Merge 4.11 entfernt werden")]
    public class PreInputFileProcessing : IPreInputFileProcessing
    {
        /// <summary>
        /// The fileName argument is overwritten before use. documentContainer must be a
        /// DocumentContainer, or the cast yields null and the next line throws.
        /// </summary>
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            var container = documentContainer as DocumentContainer;

            fileName = container.PropOriginHint.GetNewFileName("txt");

            if (!File.Exists(fileName))
            {
                throw new System.OperationCanceledException("Mandant file is missing");
            }

            var propNames = new List<string>();
            propNames.Add("TaxBelegArt");
            propNames.Add("TaxBerater");
            propNames.Add("TaxMandant");
            propNames.Add("TaxBuchungsmonat");
            propNames.Add("TaxBuchungsjahr");
            propNames.Add("DokumentEingangsTyp");

            var dic = GetPropertiesFromInputFile(propNames, fileName);

            foreach (var entry in dic)
            {
                container.FieldCollection.Add(entry.Key, new DocumentField { FieldName = entry.Key, Text = entry.Value, Page = -1 });
            }
        }

        private Dictionary<string, string> GetPropertiesFromInputFile(List<string> properties, string fileName)
        {
            var lines = File.ReadAllLines(fileName);

            var dic = new Dictionary<string, string>();
            foreach (var line in lines)
            {
                foreach (var prop in properties)
                {
                    // Opening and closing tags must sit on one line. Because .* is greedy,
                    // "<TaxMandant>12</TaxMandant>x</TaxMandant>" yields "12</TaxMandant>x".
                    var rx = Regex.Match(line, "<" + prop + ">(?<g1>.*)</" + prop + ">");
                    if (rx.Success)
                    {
                        var g = rx.Groups["g1"];
                        // The first match wins, so a tag repeated on later lines keeps its
                        // earliest value.
                        if (g != null && !dic.ContainsKey(prop))
                        {
                            dic.Add(prop, g.Value);
                        }
                    }
                }
            }
            return dic;
        }
    }
}
