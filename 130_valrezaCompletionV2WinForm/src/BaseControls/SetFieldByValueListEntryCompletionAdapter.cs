/*
 * Copies values derived from value lists into other fields of the current completion layout and
 * document. Both public entry points take a snapshot of every field control in the session's
 * current layout as ISetFieldByValueListData. They ask IValueListTargetFieldService for results
 * and pass those to WriteDataToFields, which sets the matching control, the document field, or
 * both. When a written internal value is itself an IValueRow, WriteDataToFields calls
 * SetTargetFieldsByValueRow again with that row, so values can cascade through several levels of
 * value lists. Row-level and recognition-source queries go to the same service, with the session's
 * client id added where needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;

using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;

using valreza.AF.Presentation;

using Ninject;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class SetFieldByValueListEntryCompletionAdapter
    {
        #region Fields

        /// <summary>
        /// Resolved once from the kernel in the constructor and used by every method.
        /// </summary>
        private IValueListTargetFieldService _valueListTargetFieldService;

        private static readonly ILog Log = LogManager.GetLogger(typeof(SetFieldByValueListEntryCompletionAdapter));

        #endregion Fields

        #region Konstruktor

        public SetFieldByValueListEntryCompletionAdapter()
        {
            _valueListTargetFieldService = Kernel.Instance.Get<IValueListTargetFieldService>();
        }

        #endregion Konstruktor

        #region methods

        /// <summary>
        /// Starts from a field whose value was just set. Results from this path cascade further
        /// only when their target control exists on the layout.
        /// </summary>
        public void SetFieldValuesBySourceField(Field sourceField, string sourceFieldResultText, object internalValue)
        {
            var clientId = CompletionSession.Instance.ClientId;
            var profile = CompletionSession.Instance.ChosenProfile;

            ICollection<IFieldCompletionControl> completionControls = CompletionSession.Instance.CurrentLayout.GetListOfControls<IFieldCompletionControl>();

            List<ISetFieldByValueListData> setFieldByValueListData = GetSetFieldByValueListDataList(completionControls);

            var setFieldByValueListResults = _valueListTargetFieldService.GetFieldDataBySourceField(sourceField, sourceFieldResultText, internalValue, setFieldByValueListData, profile, clientId);

            WriteDataToFields(setFieldByValueListResults, completionControls, clientId, profile, true);
        }

        public void SetTargetFieldsByValueRow(IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, bool measureTime = true)
        {
            // Checked before timing starts, so a null list throws without any timing log.
            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }
            // Created on every call, but started and read only when measureTime is true. Nested
            // calls pass false, so only the outermost call logs a duration.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            if (measureTime)
            {
                sw.Start();
            }

            try
            {
                var clientId = CompletionSession.Instance.ClientId;
                var profile = CompletionSession.Instance.ChosenProfile;

                // Read again on every call, including nested ones, so deeper levels see the text
                // written by earlier levels.
                ICollection<IFieldCompletionControl> completionControls = CompletionSession.Instance.CurrentLayout.GetListOfControls<IFieldCompletionControl>();

                List<ISetFieldByValueListData> setFieldByValueListData = GetSetFieldByValueListDataList(completionControls);

                var setFieldByValueListResults = _valueListTargetFieldService.GetFieldDataByTargetField(valueRow, displaySettings, setFieldByValueListData, clientId, profile);

                // Passing false means a result here may cascade even when no control for its
                // target was found.
                WriteDataToFields(setFieldByValueListResults, completionControls, clientId, profile, false);
            }
            catch (Exception ex)
            {
                // Only the message is logged. "throw;" rethrows the original exception with its
                // stack trace, and the finally block still logs the elapsed time.
                Log.Warn(ex.Message);
                throw;
            }
            finally
            {
                if (measureTime)
                {
                    sw.Stop();
                    Log.InfoFormat("SetFieldsByValueLists in {0}ms ", sw.ElapsedMilliseconds);
                }
            }
        }

        /// <summary>
        /// The recursiveSetOnlyIfControlExists flag, evaluated by DoRecursiveMethodCall, decides
        /// whether a result whose control was not found may still cascade into a nested value row.
        /// </summary>
        private void WriteDataToFields(IEnumerable<ISetFieldByValueListResult> setFieldByValueListResults, ICollection<IFieldCompletionControl> completionControls, Int32 clientId, Profile profile, Boolean recursiveSetOnlyIfControlExists)
        {
            foreach (var setFieldByValueListResult in setFieldByValueListResults)
            {
                // Stays false when WriteDataToControl is off. In source-field mode such a result
                // therefore never cascades, even if it was written to the document.
                var controlExists = false;
                if (setFieldByValueListResult.WriteDataToControl)
                {
                    // Matched by internal field name; if several controls share the name, the
                    // first one wins.
                    IFieldCompletionControl fieldControl = completionControls.FirstOrDefault(ctrl => ctrl.InternalNameOfField == setFieldByValueListResult.TargetField.InternalName);
                    if (fieldControl == null)
                    {
                        Log.InfoFormat("IFieldCompletionControl {0} wurde nicht gefunden!", setFieldByValueListResult.TargetField.InternalName);
                    }

                    if (fieldControl != null)
                    {
                        controlExists = true;
                        SetTextContainer setTextContainer = new SetTextContainer();
                        setTextContainer.Text = setFieldByValueListResult.Text;
                        setTextContainer.InternalValue = setFieldByValueListResult.Internalvalue;
                        // Values taken from value lists carry no document position: page 1 and an
                        // empty region.
                        setTextContainer.Page = 1;
                        setTextContainer.Region = Rectangle.Empty;
                        setTextContainer.DataSource = setFieldByValueListResult.RecognitionSource;

                        fieldControl.SetText(setTextContainer);
                        Log.InfoFormat("{0} wurde für {1} gesetzt!", setFieldByValueListResult.Text, setFieldByValueListResult.TargetField.DisplayName);
                    }
                }
                if (setFieldByValueListResult.WriteDataToDocumentContainer)
                {
                    // Written straight to the session document, creating the field if needed,
                    // whether or not a control was found above.
                    var documentField = CompletionSession.Instance.CurrentDocument.GetOrCreateDocumentField(setFieldByValueListResult.TargetField);
                    documentField.Text = setFieldByValueListResult.Text;
                    documentField.InternalValue = setFieldByValueListResult.Internalvalue;
                    documentField.Page = 1;
                    documentField.Region = Rectangle.Empty;
                    documentField.RecognitionSource = setFieldByValueListResult.RecognitionSource;

                    Log.InfoFormat("{0} wurde für {1} auf dem DocumentContainer gesetzt!", setFieldByValueListResult.Text, setFieldByValueListResult.TargetField.DisplayName);
                }

                if (DoRecursiveMethodCall(recursiveSetOnlyIfControlExists, controlExists))
                {
                    // Only internal values that are value rows cascade; plain values stop here.
                    var valueRow = setFieldByValueListResult.Internalvalue as IValueRow;
                    if (valueRow != null)
                    {
                        List<Int32> clientIdList = new List<Int32> { clientId };

                        DatabaseSearchCacheHelper databaseSearchCacheHelper = new DatabaseSearchCacheHelper();

                        // clientIdList is passed by ref, so the helper may replace it; the list is
                        // not read afterward.
                        var cache = databaseSearchCacheHelper.GetDatabaseSearchCache(setFieldByValueListResult.TargetField, ref clientIdList, profile.Id);

                        // The column display settings from the target field's search cache become
                        // the settings for the nested row. Passing measureTime as false keeps the
                        // nested call from logging its own time.
                        var displaySettings = cache.ColumnDisplaySettings.Values.ToList();

                        SetTargetFieldsByValueRow(valueRow, displaySettings, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when control existence is required and the control was missing. For
        /// example, (true, false) gives false, while (false, false) and (true, true) give true.
        /// </summary>
        private Boolean DoRecursiveMethodCall(Boolean recursiveSetOnlyIfControlExists, Boolean controlExists)
        {
            if (!recursiveSetOnlyIfControlExists)
            {
                return true;
            }
            if (controlExists)
            {
                return true;
            }
            return false;
        }

        private List<ISetFieldByValueListData> GetSetFieldByValueListDataList(ICollection<IFieldCompletionControl> completionControls)
        {
            // Creates one entry per control, in collection order, holding its current text,
            // recognition source and validity, so the service sees the present state of every
            // field.
            List<ISetFieldByValueListData> setFieldByValueListData = new List<ISetFieldByValueListData>();

            foreach (IFieldCompletionControl fieldCompletionControl in completionControls)
            {
                setFieldByValueListData.Add(new SetFieldByValueListData()
                {
                    InternalFieldName = fieldCompletionControl.InternalNameOfField,
                    FieldName = fieldCompletionControl.FieldName,
                    RecognitionSource = fieldCompletionControl.RecognitionSource,
                    Text = fieldCompletionControl.GetText(),
                    ValidityContainer = fieldCompletionControl.Validity
                });
            }
            return setFieldByValueListData;
        }

        public Boolean SetRowByValueLists(LineItemDataRow lineItemDataRow, Field columnField, RecognitionSource recognitionSourceForNewValues)
        {
            var clientId = CompletionSession.Instance.ClientId;
            // Uses the session's client id and returns the service's success flag unchanged.
            Boolean success = _valueListTargetFieldService.SetRowByValueLists(lineItemDataRow, columnField, recognitionSourceForNewValues, clientId);
            return success;
        }

        public RecognitionSource GetRecognitionSourceToSet(Profile profile, String externalClientNumber)
        {
            // Passed straight to the service; no session state is read here.
            return _valueListTargetFieldService.GetRecognitionSourceToSet(profile, externalClientNumber);
        }

        #endregion methods
    }
}
