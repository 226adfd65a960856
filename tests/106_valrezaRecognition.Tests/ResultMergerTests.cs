using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ResultMerger;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// Merging the page results of a document into its fields, as the script processor's merger does
    /// after the recognition steps.
    /// </summary>
    public class ResultMergerTests
    {
        private static RecognitionResult Result(string field, string text, int page, bool valid)
        {
            return new RecognitionResult { ItemName = field, Text = text, Page = page, Valid = valid };
        }

        [Fact]
        public void FirstValidTakesTheFirstPageWithAValidResult()
        {
            var results = new RecognitionResultSet();
            results.AddResult(Result("InvoiceNo", "RE-0000", 1, false));
            results.AddResult(Result("InvoiceNo", "RE-4711", 2, true));
            results.AddResult(Result("InvoiceNo", "RE-9999", 3, true));

            var merger = new StandardMerger
            {
                Results = results,
                FieldConfigurationSet = new FieldConfigurationSet
                {
                    FieldGroups = new[]
                    {
                        new FieldgroupConfiguration
                        {
                            Fields = new[] { new FieldConfiguration { ItemName = "InvoiceNo", Mergetypes = new[] { MergeType.FirstValid } } }
                        }
                    }
                }
            };
            merger.MergeResults();

            Assert.Equal("RE-4711", results.Fields["InvoiceNo"].Text);
        }
    }
}
