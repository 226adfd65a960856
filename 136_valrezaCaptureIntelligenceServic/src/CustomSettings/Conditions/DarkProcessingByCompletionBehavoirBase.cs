/*
 * Decides whether a document passes a validation based on completion field behaviour settings.
 * CheckCondition runs the validations and turns any exception into a logged error and a false
 * result. The validations check the recognised doctype, then the sender, then the fields the
 * doctype defines. Each field configured as mandatory for that doctype needs a non-blank
 * recognised result whose source IsSourceValid accepts. A failure does not stop the checks, so
 * every problem is logged before the single pass/fail answer is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;
namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class DarkProcessingByCompletionBehavoirBase : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (DarkProcessingByCompletionBehavoirAndTraining));

        /// <summary>
        /// The container, settings and internal result passed in are not read here. The outcome
        /// depends only on RunValidations, and any exception it throws yields false after being
        /// logged.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                Doctype doctype;
                ValidityContainer validityContainer;
                return RunValidations(out doctype, out validityContainer);

            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            return false;
        }

        private bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
        {
            // A failing check clears this flag but the method carries on, so one call logs every
            // failed check rather than only the first.
            bool success = true;

            //1. Frage ich die Doctype Validität ab
            if (ValidateDoctype(out recognizedDoctype, out validity4doctype) == false)
            {
                base.WriteLog("Fehler in der Dokumenttyp Validierung", "Error");
                success = false;
            }

            //2. Frage ich die Absenderinformation ab
            if (ValidateSender() == false)
            {
                base.WriteLog("Fehler in der Absender Validierung", "Error");
                success = false;
            }

            //3. Nun prüfe ich jedes Feld für den ermittelten Doctypen
            var cfbService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            // The field list and the behaviour settings are both looked up by the doctype that
            // ValidateDoctype returned.
            var doctypeId = recognizedDoctype.Id;
            List<Field> doctypeFields = doctypeService.GetFieldsForDoctype(doctypeId);

            foreach (Field field in doctypeFields)
            {
                if (field.InternalName == "Barcode") // the barcode should be skipped
                    continue;

                var settingContainer = cfbService.GetSettingContainer(field.Id, doctypeId);
                if (settingContainer == null)
                    continue;

                // A setting container can hold entries for several doctypes. Only the entry for
                // the recognised doctype counts, and a field without one is not checked.
                var setting = settingContainer.DoctypeSettings.FirstOrDefault(x => x.DoctypeId == doctypeId);
                if (setting == null)
                    continue;

                CompletionFieldBehavior behavior = setting.DisplayBehaviour.DisplayBehaviour;
                // Only mandatory fields can fail here. Optional fields and any other behaviour
                // pass without their results being read.
                if (behavior == CompletionFieldBehavior.MandatoryField)
                {
                    var result = GetResultByInternalName(field.InternalName);
                    // For example, a mandatory field whose result text is only spaces is logged as
                    // empty, marks the document failed and skips the source check.
                    if (result == null || string.IsNullOrWhiteSpace(result.Text))
                    {
                        base.WriteLog(string.Format("Das Feld {0} ist leer", setting.DisplayName), "Error");
                        success = false;
                        continue;
                    }

                    if (IsSourceValid(result) == false)
                    {
                        base.WriteLog(string.Format("Das Feld {0} mit dem Wert {1} stammt nicht aus dem Training!", setting.DisplayName, result.Text), "Error");
                        success = false;
                        continue;
                    }

                    base.WriteLog(string.Format("Das Feld {0} mit dem Wert {1} stammt aus dem Training!", setting.DisplayName, result.Text), "Info");
                }
                else if (behavior == CompletionFieldBehavior.OptionalField)
                {
                    // Optional => Can be skipped
                }
            } // end of foreach

            // True only when the doctype, the sender and every checked mandatory field passed.
            if (success)
            {
                base.WriteLog("Dokument konnte vollständig validiert werden", "Success");
                return true;
            }

            base.WriteLog("Dokument konnte nicht vollständig validiert werden (Nicht alle Bedingungen sind erfüllt!)", "Error");
            return false;
        }
    }
}
