/*
 * Runs the custom export, loaded by its type name, on a transaction with two account assignments
 * and a document number. It checks that the same transaction object comes back with its comments
 * and the number normalised. The profile allows position numbers 10 or 13 characters long.
 */
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace Solratro.Tests
{
    public class SolratroTests
    {
        [Fact]
        public void CustomJalretorExportNormalisesThePositionNumberAndTheDocumentNumberBeforeSending()
        {
            var profile = new Profile { Id = 1 };
            // Allowed lengths are separated by semicolons, here 10 and 13.
            profile.CustomSettings["SolraTro_AllowedPositionNumberLength"] = "10;13";
            var doc = new JalretorTransactionContainer("a1", "RB1") { Belegnummer = "re 2024/7" };
            var oi = new OIData();
            var transaction = new IIBTransaction
            {
                Currency = "EUR",
                AccountAssignmentTab = new[]
                {
                    new AccountAssignment { Comment1 = "5B 1234567B90", Comment2 = "x", Comment3 = "y", OIDataTab = new[] { oi } },
                    new AccountAssignment { Comment1 = "SB123456789" },
                }
            };

            // the host (084's JalretorDocumentExchange) creates the profile's CustomJalretorExport types this way
            var export = new AssemblyService().GetInterfaceObject<ICustomJalretorExport>("Solratro.SolratroJalretorExport, Solratro");
            // Run changes the transaction in place and returns it.
            var sent = export.Run(transaction, doc, profile);

            Assert.Same(transaction, sent);
            // The first comment is expected to end up as the ten digits "1234567890", and its
            // other comments as empty strings.
            Assert.Equal("1234567890", sent.AccountAssignmentTab[0].Comment1);
            Assert.Equal("", sent.AccountAssignmentTab[0].Comment2);
            // "SB123456789" is expected to become empty.
            Assert.Equal("", sent.AccountAssignmentTab[1].Comment1);
            // "re 2024/7" becomes "RE20247": upper case, with space and slash removed.
            Assert.Equal("RE20247", oi.AdditionalField1);
        }
    }
}
