/*
 * Tests the PrinoZo converter plug-in and the two INI converters it relies on. The first test
 * builds a temp folder holding an index file and its PDF, loads the plug-in by type name, and runs
 * it with manual export switched on. It then checks that a .txt file carrying the PDF path is
 * written, the index file is removed, and an .exported marker is filed. The other two tests
 * round-trip key=value files through the dictionary and DataTable converters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace PrinoZo.Tests
{
    public class NetixToNScaleConverterTests
    {
        [Fact]
        public void ExportMainRunConvertsNetixIndexFilesAndHandsThemToTheNscaleExport()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IValueMappingService>.Bind();
            var directory = Path.Combine(Path.GetTempPath(), "059_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var indexFile = Path.Combine(directory, "4711.dms");
            File.WriteAllText(indexFile, "Rechnungsnummer=RE-4711\r\nKreditor=70001\r\n");
            File.WriteAllText(Path.Combine(directory, "4711.pdf"), "%PDF-1.4 test");
            // Files written in the last 30 seconds may still be in writing and wait for the next run.
            File.SetLastAccessTime(indexFile, DateTime.Now.AddMinutes(-5));
            var profile = new Profile();
            profile.CustomSettings["NetixToNScaleConverterSourceDirectory"] = directory;
            profile.CustomSettings["NetixToNScaleConverterSourceExtension"] = "dms";
            // XtCon is not on this machine: the manual export writes the files and logs the command line.
            profile.CustomSettings[ProfileCustomSettingConstants.NORNETIX_XTCON_MANUAL_EXPORT] = "true";

            // The plug-in is loaded by its assembly-qualified name through AssemblyService rather
            // than constructed, so the test also covers that it can be created from its type name.
            new AssemblyService().GetInterfaceObject<IExportMainRunProcessing>("PrinoZo.NetixToNScaleConverter, PrinoZo").Process(profile);

            var converted = new INItoDictionaryConverter().ReadFromFile(Path.Combine(directory, "4711.txt"), new INIConfig());
            Assert.Equal("RE-4711", converted["Rechnungsnummer"]);
            // The converter adds a Dateipfad key pointing at the PDF with the same base name as
            // the index file: 4711.dms pairs with 4711.pdf, and its data lands in 4711.txt.
            Assert.Equal(Path.Combine(directory, "4711.pdf"), converted["Dateipfad"]);
            Assert.False(File.Exists(indexFile));
            Assert.True(File.Exists(Path.Combine(directory, "Exported", "4711.exported")));
        }

        [Fact]
        public void DataTableConverterReadsOneRowAndWritesItBack()
        {
            var file = Path.GetTempFileName();
            // Three lines: a plain pair, a value that holds a second '=', and a line with no '='
            // at all.
            File.WriteAllText(file, "A=1\r\nB=x=y\r\nno assignment\r\n");
            var converter = new INItoDataTableConverter();

            var table = converter.ReadFromFile(file, new INIConfig());
            converter.WriteToFile(table, file, new INIConfig { Encoding = Encoding.ASCII });

            // Only the first '=' splits key from value, so B reads "x=y"; the line without '='
            // yields no column and is gone once the table is written back.
            Assert.Equal("x=y", table.Rows[0]["B"]);
            Assert.Equal(new[] { "A=1", "B=x=y" }, File.ReadAllLines(file));
        }

        [Fact]
        public void ConvertersReadBackUmlautsInTheEncodingTheyWrote()
        {
            var file = Path.GetTempFileName();
            var latin1 = new INIConfig { Encoding = Encoding.GetEncoding("iso-8859-1") };

            // Written in ISO-8859-1, the umlauts and ß must be read back with the same encoding by
            // both converters to come out unchanged.
            new INItoDictionaryConverter().WriteToFile(new Dictionary<string, string> { { "Straße", "Müller" } }, file, latin1);
            Assert.Equal("Müller", new INItoDictionaryConverter().ReadFromFile(file, latin1)["Straße"]);
            Assert.Equal("Müller", new INItoDataTableConverter().ReadFromFile(file, latin1).Rows[0]["Straße"]);
        }
    }
}
