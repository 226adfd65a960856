/*
 * Fills a FeatureBase from a data reader row by row, then checks the counts, probabilities and key
 * order per document type.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace valreza.DocumentClassifier.Data.Tests
{
    public class FeatureBaseTests
    {
        [Fact]
        public void CountsAndProbabilitiesPerDoctype()
        {
            var table = new DataTable();
            table.Columns.Add("Doctype", typeof(string));
            table.Columns.Add("Count", typeof(int));
            table.Columns.Add("Propability", typeof(double));
            table.Rows.Add("Invoice", 3, 0.75);
            // A DBNull probability must read back as 0.0, as the Credit assertion shows.
            table.Rows.Add("Credit", 1, DBNull.Value);

            var features = new FeatureBase();
            using (var reader = table.CreateDataReader())
                while (reader.Read())
                    features.Fill(reader);

            // Credit goes from 1 to 2. The complete count then sums 3 for Invoice and 2 for
            // Credit, which gives 5.
            features.IncreaseCount("Credit");
            Assert.Equal(2, features.GetCount("Credit"));
            Assert.Equal(5, features.GetCompleteCount());
            Assert.Equal(0.75, features.GetPropability("Invoice"));
            Assert.Equal(0.0, features.GetPropability("Credit"));
            // Keys come out sorted, Credit before Invoice, not in the order the rows were read.
            Assert.Equal(new[] { "Credit", "Invoice" }, features.Select(kp => kp.Key).ToArray());
        }
    }
}
