/*
 * Takes the keyword database manager through a round trip on a new file. The test creates a
 * keyword table, adds one keyword, reloads the manager from the file, reads the keyword back and
 * drops the table. The text holds a single quote to show that stored text keeps it. UseLcid is
 * expected to be false even though an LCID was given.
 */
using System.IO;
using valreza.AF.Common.Fuzzy;
using valreza.Data.ScriptDB;
using valreza.Recognition;
using Xunit;

namespace valreza.Data.ScriptDB.Tests
{
    public class KeywordDBTests
    {
        [Fact]
        public void CreatesKeywordTableAddsAndReadsKeywords()
        {
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "valreza_test_scriptDB.vdb3");
            var manager = KeywordDBManagerFactory.GetManager(file);
            Assert.NotNull(manager);
            manager.CreateKeywordTable("Greetings", "pre", "post");
            manager.AddNewKeyword(new Keyword { Text = "O'Hello", LCID = 1031, Keywordtype = KeywordType.Safe, UseLike = true, Targetname = "T" }, "Greetings");

            // Reloading builds the manager fresh from the file, so the reads below see only what
            // was stored.
            manager = KeywordDBManagerFactory.ReloadManager(file);
            Assert.Contains("Greetings", manager.TableNames);
            var keyword = Assert.Single(manager.GetKeywordList("Greetings"));
            Assert.Equal("O'Hello", keyword.Text);
            Assert.Equal(KeywordType.Safe, keyword.Keywordtype);
            Assert.True(keyword.UseLike);
            Assert.False(keyword.UseLcid);

            manager.DropTable("Greetings", true);
            // After the drop, reading the table fails with the SQLite error.
            Assert.Throws<Microsoft.Data.Sqlite.SqliteException>(() => manager.GetKeywordList("Greetings"));
            // The drop is done: its registry row is gone and a later commit does not drop it again.
            Assert.DoesNotContain("Greetings", manager.GetTableNames());
            manager.CommitChanges();
        }
    }
}
