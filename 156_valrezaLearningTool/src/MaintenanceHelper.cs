/*
 * Decides whether a user's login must be blocked by an active maintenance entry.
 * CheckMaintenanceState resolves the maintenance and translation services from the shared kernel.
 * If an entry exists, it builds a translated notice from the entry's message and expire time, logs
 * it and shows it in a message box.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool;

public static class MaintenanceHelper
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(MaintenanceHelper));

    /// <summary>
    /// Returns true only when maintenance is active and the user is neither an admin nor allowed in
    /// by the entry; those users still see the notice but get false.
    /// </summary>
    public static bool CheckMaintenanceState(User user)
    {
        if (user == null) throw new ArgumentNullException("user");

        var maintenanceService = IoC_Kernel.Kernel.Instance.Get<IMaintenanceService>();
        var maintenanceEntry = maintenanceService.GetCurrentMaintenanceIfAny();
        if (maintenanceEntry != null)
        {
            ITranslationService service = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string title = service.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
            string info = service.Translate(TranslationKeys.Wartungsmodus_aktiv, TranslationKeys.Wartungsmodus_aktiv);
            string end = service.Translate(TranslationKeys.Wartungsmodus_endet_p0, TranslationKeys.Wartungsmodus_endet_p0);
            // The translated text is used as a format string, so its {0} placeholder receives the
            // entry's ExpireTime.
            end = string.Format(end, maintenanceEntry.ExpireTime);
            if (user.IsAdminAccount || maintenanceEntry.AllowUserLogin)
            {
                string message = info + "\n" + maintenanceEntry.Message + "\n" + end;
                _log.Info(message);
                valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            else
            {
                // Unlike the other lookups, this call passes no second argument.
                string infoML = service.Translate(TranslationKeys.Anmelden_p0_nicht_moeglich);
                infoML = string.Format(infoML, user.Name);
                string message = infoML + " " + info + "\n" + maintenanceEntry.Message + "\n" + end;
                _log.Info(message);
                valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return true;
            }
        }
        // Reached only when no maintenance entry exists, so no notice is shown.
        return false;
    }
}
