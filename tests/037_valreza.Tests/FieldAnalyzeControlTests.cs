using System.Data.SqlClient;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;
using Stammdatentest.Analyse;
using Xunit;

namespace valreza.QualityAssurance.Tests
{
    public class FieldAnalyzeControlTests
    {
        [Fact]
        public void Field_analysis_opens_the_master_data_test_database_of_the_header_config()
        {
            // SQL Server is not on this machine: the analysis runs up to the connection (a closed port).
            var config = new HeaderConfig { Connection = new DBConnection("Data Source=127.0.0.1,1;Initial Catalog=QS;Integrated Security=false;User ID=qs;Password=qs;Connect Timeout=1") };
            using (var control = new FieldAnalyzeControl())
            {
                Assert.Throws<SqlException>(() => control.Initialize(config));
                Assert.Null(control.HeaderQsResult);
            }
        }
    }
}
