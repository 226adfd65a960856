using System;
using System.Collections.Generic;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class ExportConditionTests
    {
        [Fact]
        public void CsvExportIsSkippedOnlyWhenTheOrderMatchFailed()
        {
            ServiceFake<ILogService>.Bind();
            var profile = new Profile();
            profile.CustomSettings["Disable_StandardExport_If_OrderNoOK_fail"] = "true";
            var checker = new PreExportFileProcessingConditionChecker();
            checker.Initialize(profile);
            var log = new List<string>();

            bool SkipWithOrderStatus(string status)
            {
                var container = new DocumentContainer();
                container.Header.DocumentId = Guid.NewGuid();
                container.GetOrCreateDocumentField("OrderCheckStatus").Set(status);
                return checker.SkipExport(profile, container, new StandardCSVExportLatestVersion(), (message, type) => log.Add(message));
            }

            Assert.True(SkipWithOrderStatus("NOK"));
            Assert.Contains(log, m => m.Contains("Bestellabgleich fehlgeschlagen"));
            Assert.False(SkipWithOrderStatus("OK"));
        }
    }
}
