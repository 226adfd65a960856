/*
 * Looks up job data and job-position data for one validation input row by row-matching against
 * reference values. Jobs use a two-stage search. First the ROWMATCH_JOBS rule is matched against
 * "JobNumber". If that fails, reference rules are tried once per internal name in a configured
 * order; a hit's "Auftragsnummer" column is then resolved to the internal JobNumber value row.
 * Both stages share one RowMatching instance, whose container is returned through the out
 * parameter. Job positions use a single rule against "JobPositionData".
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using Ninject;

namespace valreza.Validation.Core.Validations
{
    public class Recognition4JobPositionDataByValidationInputRow
    {
        /// <summary>
        /// Used only to report a reference hit whose job number has no internal JobNumber row.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Recognition4JobPositionDataByValidationInputRow));

        #region JobData
        public JobData GetJobDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            var defaultRowMatch = JobNoCheckHelper.GET_ROWMATCH_JOBS_DEFAULT();
            var rowMatch = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBS, defaultRowMatch, container.ExternalClientNumber.Value);
            var clientId = container.ClientId;
            // Created before the blank-rule check so the fallback stage, and the final out value,
            // can use it even when the first rule is skipped.
            var rm = new RowMatching();
            IValueRow valueRow = null;
            if (!string.IsNullOrWhiteSpace(rowMatch))
            {
                valueRow = rm.GetValueRow(container, clientId, rowMatch, "JobNumber", profile, validationInputRow) as IValueRow;
            }

            // Covers both a blank primary rule and a primary rule that matched nothing.
            if (valueRow == null)
            {
                var rowMatchJobsByReference = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBS_BY_REFERENCE, JobNoCheckHelper.GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT(), container.ExternalClientNumber.Value);
                var defaultPrio = JobNoCheckHelper.GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT_PRIO();
                // Reads the internal names to try, in priority order, from the client or global
                // setting, falling back to the helper's default priority list.
                var order = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBS_BY_REFERENCE_ORDER_OF_INTERNALNAMES, container.ExternalClientNumber.Value, defaultPrio);

                // Names are tried in order; the loop stops at the first name whose reference row
                // yields a job number that resolves to an internal JobNumber row.
                foreach (var o in order)
                {
                    valueRow = rm.GetValueRow(container, clientId, rowMatchJobsByReference, o, profile, validationInputRow) as IValueRow;
                    if (valueRow != null)
                    {
                        // The reference row only carries the job number. The actual job value row
                        // is fetched below by that number.
                        var jobNumber = valueRow.TryGetRowData<String>("Auftragsnummer");
                        if (!string.IsNullOrWhiteSpace(jobNumber))
                        {
                            var valueService = Kernel.Instance.Get<IValueService>();
                            var fieldService = Kernel.Instance.Get<IFieldService>();
                            var jobNumberField = fieldService.GetFieldByInternalName("JobNumber");
                            // Replaces the reference row with the internal JobNumber row for this
                            // client. A null result means the reference number is unknown
                            // internally.
                            valueRow = valueService.GetInternalValue(jobNumberField, jobNumber, clientId) as IValueRow;
                            if (valueRow == null)
                            {
                                // Logged and not thrown; valueRow is now null, so the loop moves
                                // on to the next internal name.
                                _log.ErrorFormat("Can not find JobNumber row for {0}", jobNumber);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }

            JobData jobData = null;
            if (valueRow != null)
            {
                // The container comes from the shared matcher, so after the fallback stage it
                // holds what the reference rules matched.
                matchedValues = rm.MatchedValueContainer;
                var jobDataFactory = Kernel.Instance.Get<IJobDataFromValueRowFactory>();
                jobData = jobDataFactory.CreateJobDataFromValueRow(valueRow);
            }
            else
            {
                matchedValues = rm.MatchedValueContainer;
            }
            return jobData;
        }
        #endregion JobData

        #region JobPositionData        
        /// <summary>
        /// Like the job lookup but with one stage only: a blank rule or no match gives null. The
        /// container is empty if matching was skipped, otherwise it is the matcher's.
        /// </summary>
        public JobPositionData GetJobPositionDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            JobPositionData jobData = null;
            var defaultArticleRowMatch = JobNoCheckHelper.GET_ROWMATCH_JOBPOSITIONS_DEFAULT();
            var rowMatchArticle = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_JOBPOSITIONS, defaultArticleRowMatch, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(rowMatchArticle))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                var jobPositionValueRow = rm.GetValueRow(container, clientId, rowMatchArticle, "JobPositionData", profile, validationInputRow) as IValueRow;
                if (jobPositionValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var jobPositionDataFactory = Kernel.Instance.Get<IJobDataFromValueRowFactory>();
                    // The job factory also builds positions, via
                    // CreateJobPositionDataFromValueRow.
                    jobData = jobPositionDataFactory.CreateJobPositionDataFromValueRow(jobPositionValueRow);
                }
                else
                {
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return jobData;
        }
        #endregion  JobPositionData


    }

}
