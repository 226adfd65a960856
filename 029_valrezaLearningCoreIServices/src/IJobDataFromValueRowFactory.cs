/*
 * Declares a factory that turns one IValueRow into JobData, JobPositionData or JobReferenceData.
 */
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices {
  public interface IJobDataFromValueRowFactory {
    JobData CreateJobDataFromValueRow(IValueRow valueRow);
    JobPositionData CreateJobPositionDataFromValueRow(IValueRow valueRow);
    JobReferenceData CreateJobReferenceData(IValueRow valueRow);
  }
}
