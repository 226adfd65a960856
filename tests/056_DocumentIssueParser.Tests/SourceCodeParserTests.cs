/*
 * Tests SourceCodeParser, which reads the .cs files of a folder and writes one row per WriteLog
 * call that names a DocumentIssueClass into a raw file. A row joins the call's line, file, class
 * and class summary, method and method summary, and the call's arguments, separated by |||. The
 * four empty files in each test must add no rows, as the single-row assertions show.
 */
using System.IO;
using Xunit;

namespace DocumentIssueParser.Tests
{
    public class SourceCodeParserTests
    {
        [Fact]
        public void WritesOneRowForEachDocumentIssueLogCall()
        {
            var source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            for (int i = 0; i < 4; i++)
                File.WriteAllText(Path.Combine(source, "Empty" + i + ".cs"), "namespace X\n{\n}\n");
            File.WriteAllText(Path.Combine(source, "Booking.cs"),
@"namespace valreza.Booking
{
/// <summary>
/// Bucht Belege.
/// </summary>
public class Booker
{
/// <summary>
/// Prüft den Beleg.
/// </summary>
public void Check(int x)
{
WriteLog(DocumentIssueClass.B0000001, LogEntryType.Error,
ResolveAction.Manual);
WriteLog(""no issue"");
}
}
}
");
            var rawFile = Path.Combine(source, "raw.txt");

            new SourceCodeParser().CreateLogLineFile(rawFile, source);

            var rows = File.ReadAllLines(rawFile);
            var row = Assert.Single(rows);
            Assert.Equal("13|||Booking.cs|||Booker|||Bucht Belege.|||Check|||Prüft den Beleg.|||DocumentIssueClass.B0000001, LogEntryType.Error,ResolveAction.Manual", row);
        }

        [Fact]
        public void ACallWithATrailingCommentEndsAtItsSemicolon()
        {
            var source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            for (int i = 0; i < 4; i++)
                File.WriteAllText(Path.Combine(source, "Empty" + i + ".cs"), "namespace X\n{\n}\n");
            File.WriteAllText(Path.Combine(source, "Booking.cs"),
@"namespace valreza.Booking
{
public class Booker
{
public void Check()
{
WriteLog(DocumentIssueClass.B0000002, LogEntryType.Info); // Hinweis
}
}
}
");
            var rawFile = Path.Combine(source, "raw.txt");

            new SourceCodeParser().CreateLogLineFile(rawFile, source);

            var row = Assert.Single(File.ReadAllLines(rawFile));
            // A method without a summary gets the text Keine summary/Beschreibung, and the
            // trailing // comment is not part of the arguments.
            Assert.EndsWith("|||Check|||Keine summary/Beschreibung|||DocumentIssueClass.B0000002, LogEntryType.Info", row);
        }
    }
}
