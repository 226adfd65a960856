/*
 * Loads, translates and saves the shortcut list, with the IoC kernel's IShortCutList binding as
 * the one shared copy. InitShortCutList reads the binary file in the app data folder (or starts
 * empty), removes duplicates, fills display texts, then binds the list as a singleton.
 * SaveShotCutList saves that bound list, writing nothing if none is bound.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.WinForms
{
    public static class ShortCutListHelper
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(ShortCutListHelper));
        static string ShortCutFileName => Path.Combine(CaptureThisPathHelper.GetAppDataPath(), "Shortcuts.bin");

        public static void InitShortCutList()
        {
            IShortCutList list;
            if (File.Exists(ShortCutFileName))
            {
                _log.DebugFormat("Load Shortcutlist from {0}", ShortCutFileName);
                try
                {
                    list = BinarySerializer.Deserialize<IShortCutList>(ShortCutFileName);
                }
                catch (SerializationException ex)
                {
                    _log.Error(ex);
                    // A corrupt file falls back to an empty list; only SerializationException is
                    // caught, so IO errors still propagate.
                    list = new ShortCutList();
                }

                list.RemoveDuplicates();
            }
            else
                list = new ShortCutList();

            list = Translate(list);
            // Rebind replaces any earlier binding, so a second call swaps in a freshly loaded
            // list.
            IoC_Kernel.Kernel.Instance.Rebind<IShortCutList>().ToConstant(list).InSingletonScope();
        }

        public static IShortCutList Translate(IShortCutList shortCutlist)
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            foreach (var shortCut in shortCutlist)
            {
                // The list is changed in place and the same instance is returned.
                shortCut.DisplayText = translationService.Translate(shortCut.Description);
                shortCut.GroupDisplayText = translationService.Translate(shortCut.Group);
            }

            return shortCutlist;
        }

        public static void SaveShotCutList()
        {
            var list = IoC_Kernel.Kernel.Instance.TryGet<IShortCutList>();
            try
            {
                if (list != null)
                {
                    list.RemoveDuplicates();
                    foreach (var shortCut in list) // translated on kernel
                    {
                        // Blanking keeps translated text out of the file, but the bound list stays
                        // blank afterwards until Translate runs again.
                        shortCut.DisplayText = "";
                        shortCut.GroupDisplayText = "";
                    }

                    _log.DebugFormat("Save Shotcutlist to {0}", ShortCutFileName);
                    BinarySerializer.Serialize(list, ShortCutFileName);
                }
            }
            catch (SerializationException ex)
            {
                _log.Error(ex);
            }
        }
    }
}
