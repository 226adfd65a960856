/*
 * Checks that the MT940 pre-input step searches every transaction in a statement, even when an
 * earlier one finds no document. The statement holds a 4,95 debit before a 250,50 credit, and the
 * fake search service answers null for both. The thread culture is set to de-DE for the run and
 * restored in finally.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.MT940;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace Evdenia.Tests
{
    public class Mt940TransactionsTests
    {
        [Fact]
        public void TransactionWithoutADocumentDoesNotStopTheNextOne()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var searches = new List<object[]>();
                ServiceFake<ILogService>.Bind();
                ServiceFake<IMt940Service>.Bind((m, a) => { if (m == "SearchValue") searches.Add(a); return null; });
                // A random folder name keeps each run's statement file separate.
                var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                File.WriteAllText(Path.Combine(folder, "auszug.STA"),
@":20:STARTUMS
:25:37040044/532013000
:28C:00012/001
:60F:C240301EUR1000,00
:61:2403050305D4,95NMSCNONREF
:86:805?00KONTOFUEHRUNG?20Gebuehren Maerz
:61:2403050305C250,50NTRFNONREF
:86:166?00GUTSCHRIFT?20SVWZ+RE 4711?21Danke?32Max Mustermann
:62F:C240306EUR1245,55
-
");

                new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Evdenia.PreInputProcessing, Evdenia").Process(folder, new Profile());

                // Both transactions are searched, in statement order. The debit's amount is
                // expected as positive 4.95.
                Assert.Equal(new[] { 4.95m, 250.50m }, searches.Select(s => (decimal)s[2]));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
