/*
 * Copies each field's DisplayNameTranslationContainer onto every doctype setting in that field's
 * completion-behaviour setting container and saves each changed container. Both services are
 * resolved from the shared Ninject kernel instance. The field cache is reloaded before GetFields
 * runs, and each container is updated only after all of its doctype settings have been set.
 */
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Domain;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.FieldBehaviour
{
    internal class DisplayNameTranslationContainerSnychronizer
    {
        public void Run()
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            ICompletionFieldBehaviorService completionFieldBehaviorService =
                IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

            fieldService.InitCache(true); // sicherstellen, dass alle nach dem setzen der der translation container das DisplayNameTranslationContainer Attribut enthalten

            var fields = fieldService.GetFields();
            foreach (Field field in fields)
            {
                // Fields whose container is null or has no doctype settings are skipped and never
                // updated.
                var ds = completionFieldBehaviorService.GetSettingContainer(field.Id, null);
                if (ds != null && ds.DoctypeSettings.Any())
                {
                    foreach (var db in ds.DoctypeSettings)
                    {
                        // Each doctype setting receives its own Clone result. If the clone is not
                        // a DisplayNameTranslationContainer, the as cast stores null.
                        db.DisplayNameTranslationContainer = field.DisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;
                    }
                    // The update is called once per container, after its whole loop has run.
                    completionFieldBehaviorService.Update(ds);
                }
            }
        }
    }
}
