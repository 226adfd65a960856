/*
 * Checks the remaining-documents text of CheckDocumentStatusHelper, with the data state service
 * replaced in the kernel by a stub that reports no open documents.
 */
using Ninject;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using Xunit;

namespace valreza.DiffCheck.Common.Tests
{
    public class CheckDocumentStatusHelperTests
    {
        /// <summary>
        /// Stub data state service. Reusing a unit of work returns the stub itself.
        /// </summary>
        private class NoDocumentsLeft : IDataStateService
        {
            public int GetNumberOfNotCompletedDocuments() { return 0; }
            public valreza.AF.Core.Services.IService ReuseUnitOfWork(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork) { return this; }
        }

        [Fact]
        public void GetEstimatedRest_ExtrapolatesFromFinishedDocuments_AndFallsBackToNA()
        {
            // Module scanning is turned off so that the kernel takes the rebinding below for
            // IDataStateService.
            valreza.AF.Common.IoC_Kernel.Kernel.SearchModules = false;
            valreza.AF.Common.IoC_Kernel.Kernel.Instance.Rebind<IDataStateService>().ToConstant(new NoDocumentsLeft());
            var helper = new CheckDocumentStatusHelper();

            // For 100 and 80 with 60, the expected duration is 240.0, which matches 60 spread over
            // the 20 finished documents times the 80 left. At 100 of 100, and at 120 of 100, the
            // estimate is N/A.
            Assert.Equal("Remaining documents: 80/100 (" + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(240.0) + ")", helper.GetEstimatedRest(100, 80, 60));
            Assert.Equal("Remaining documents: 100/100 (N/A)", helper.GetEstimatedRest(100, 100, 60));
            Assert.Equal("Remaining documents: 120/100 (N/A)", helper.GetEstimatedRest(100, 120, 60));
        }
    }
}
