/*
 * Applies a DevExpress skin to the application's default look and feel, keeping the last skin name
 * and the registered skin assemblies in static fields so later calls can apply them again.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation
{
    public static class LayoutFactory
    {
        private static string LastUsedSkinName;
        private static Assembly[] registeredAssemblies;

        /// <summary>
        /// Reapplies the remembered skin only when forced or when the active skin no longer matches
        /// it; before any named call the remembered name is null, which falls back to Black.
        /// </summary>
        public static void SetupLayout(bool force = false)
        {
            if (force || UserLookAndFeel.Default.ActiveSkinName != LastUsedSkinName)
            {
                SetupLayout(LastUsedSkinName);
            }
        }

        public static void SetupLayout(string skinName, Assembly[] assembliesToRegisterForLayout = null)
        {
            // Passing null keeps the assemblies from an earlier call, so they are registered again
            // on every reapply.
            if (assembliesToRegisterForLayout != null)
            {
                registeredAssemblies = assembliesToRegisterForLayout;
            }

            if (registeredAssemblies != null)
            {
                foreach (var assembly in registeredAssemblies)
                {
                    SkinManager.Default.RegisterAssembly(assembly);
                }
            }

            DevExpress.UserSkins.BonusSkins.Register();
            SkinManager.EnableFormSkins();

            var envelopSkinManager = UserLookAndFeel.Default;
            
            envelopSkinManager.ResetParentLookAndFeel();
            envelopSkinManager.Reset();
            
            // A null or empty name becomes Black.
            skinName = (string.IsNullOrEmpty(skinName)) ? "Black" : skinName;
            
            envelopSkinManager.SetStyle(LookAndFeelStyle.Skin, false, false, skinName);
            
            LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
            Application.DoEvents();

            // With a debugger attached, execution stops when the requested skin did not become the
            // active one.
            if (UserLookAndFeel.Default.SkinName != skinName && Debugger.IsAttached)
            {
                Debugger.Break();
            }

            // Stored after applying, so the bool overload compares against the skin that was
            // requested here.
            LastUsedSkinName = skinName;
        }
    }
}
