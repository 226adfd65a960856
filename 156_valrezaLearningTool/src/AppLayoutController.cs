/*
 * Builds the application's current layout container from command-line arguments and copies its
 * colours, icons and button and list styles into static holders such as ColorLibrary and
 * BitmapRessourceContainer. It then hands the container's skin to LayoutFactory. The parameterless
 * overload forwards the process's command line, so both overloads end in the same code path. All
 * results go into static properties, so only code that reads these statics after the call sees the
 * new values.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms;
using valreza.Workflow.Admin.Overview.FormHost;
using valreza.Workflow.Core;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using valreza.Recognition;
using System.Collections.Generic;
using Iesi.Collections.Generic;
using Ninject;

using LayoutFactory = valreza.AF.Presentation.LayoutFactory;

namespace valreza.LearningTool
{
    static public class AppLayoutController
    {
        /// <summary>
        /// Environment.GetCommandLineArgs puts the program path in the first element, so the
        /// factory receives it along with the user arguments.
        /// </summary>
        static public void SetupLayout()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            SetupLayout(args);
        }
        static public void SetupLayout(string[] args)
        {
            // The factory is resolved from the Ninject kernel. The new container is stored in
            // LayoutContainer.CurrentLayoutContainer, the static that RecognitionSourceHelper
            // reads later, so calling this again replaces it.
            var layoutFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutFactory>();
            LayoutContainer.CurrentLayoutContainer = layoutFactory.Create(args);
            LayoutContainer _layoutContainer = LayoutContainer.CurrentLayoutContainer;

            #region Color Scheme

            // The alternating even/odd, header and inactive-tab colours are always taken from the
            // container, with no null check.
            ColorLibrary.EvenControls = _layoutContainer.AlternatingEvenControls;
            ColorLibrary.OddControls = _layoutContainer.AlternatingOddControls;
            ColorLibrary.HeaderFontColor = _layoutContainer.HeadlineFGColor;
            ColorLibrary.HeaderColor = _layoutContainer.HeadlineBGColor;
            ColorLibrary.InactiveTabPageColor = _layoutContainer.CommonTabInactiveBackground;

            // When DebugTools.IsDeveloperPC() returns true, fixed colours overwrite the inactive
            // tab colour just copied from the container. They also set the tab background,
            // inactive tab font and highlight colours, which the container path never sets here.
            if(DebugTools.IsDeveloperPC())
            {
                ColorLibrary.InactiveTabPageColor = Color.Green;
                ColorLibrary.TabPageBackgroundColor = Color.Yellow;
                ColorLibrary.InactiveTabPageFontColor = Color.Red;

                ColorLibrary.highlightedControl = Color.BlueViolet;
            }
            #endregion

            #region Bitmaps
            
            // Each icon is copied only when the container supplies one. A null entry leaves
            // whatever BitmapRessourceContainer already held instead of clearing it.
            if (_layoutContainer.ArrowLeftDisabledIcon != null)
            {
                BitmapRessourceContainer.PrevPageImageDisabled = _layoutContainer.ArrowLeftDisabledIcon;
            }

            if (_layoutContainer.ArrowLeftIcon != null)
            {
                BitmapRessourceContainer.PrevPageImage = _layoutContainer.ArrowLeftIcon;
            }

            if (_layoutContainer.ArrowRightDisabledIcon != null)
            {
                BitmapRessourceContainer.NextPageImageDisabled = _layoutContainer.ArrowRightDisabledIcon;
            }

            if (_layoutContainer.ArrowRightIcon != null)
            {
                BitmapRessourceContainer.NextPageImage = _layoutContainer.ArrowRightIcon;
            }

            if (_layoutContainer.NewIcon != null)
            {
                BitmapRessourceContainer.NewIcon = _layoutContainer.NewIcon;
            }

            if (_layoutContainer.CopyIcon != null)
            {
                BitmapRessourceContainer.CopyIcon = _layoutContainer.CopyIcon;
            }

            if (_layoutContainer.SaveIcon != null)
            {
                BitmapRessourceContainer.SaveIcon = _layoutContainer.SaveIcon;
            }

            if (_layoutContainer.RevertIcon != null)
            {
                BitmapRessourceContainer.RevertIcon = _layoutContainer.RevertIcon;
            }

            if (_layoutContainer.DeleteIcon != null)
            {
                BitmapRessourceContainer.DeleteIcon = _layoutContainer.DeleteIcon;
            }

            if (_layoutContainer.NewIconDisabled != null)
            {
                BitmapRessourceContainer.NewIconDisabled = _layoutContainer.NewIconDisabled;
            }

            if (_layoutContainer.CopyIconDisabled != null)
            {
                BitmapRessourceContainer.CopyIconDisabled = _layoutContainer.CopyIconDisabled;
            }

            if (_layoutContainer.SaveIconDisabled != null)
            {
                BitmapRessourceContainer.SaveIconDisabled = _layoutContainer.SaveIconDisabled;
            }

            if (_layoutContainer.RevertIconDisabled != null)
            {
                BitmapRessourceContainer.RevertIconDisabled = _layoutContainer.RevertIconDisabled;
            }

            if (_layoutContainer.DeleteIconDisabled != null)
            {
                BitmapRessourceContainer.DeleteIconDisabled = _layoutContainer.DeleteIconDisabled;
            }

            // Supplying a form icon also turns FormBaseConfig.ShowIcon on. Without one, both Icon
            // and ShowIcon stay unchanged.
            if (_layoutContainer.FormIcon != null)
            {
                FormBaseConfig.Icon = _layoutContainer.FormIcon;
                FormBaseConfig.ShowIcon = true;
            }
            if (_layoutContainer.ErrorIconBig != null) BitmapRessourceContainer.ErrorIcon = _layoutContainer.ErrorIconBig;
            if (_layoutContainer.WarningIconBig != null) BitmapRessourceContainer.WarningIcon = _layoutContainer.WarningIconBig;
            if (_layoutContainer.InfoIconBig != null) BitmapRessourceContainer.InfoIcon = _layoutContainer.InfoIconBig;

            #endregion

            #region Button Skin

            // Buttons of ContentManagementControl get a fixed 25 by 25 size plus the container's
            // back colour. The global ButtonPreferencesSetting.Default built below sets no size at
            // all.
            ButtonPreferencesSetting settings = new ButtonPreferencesSetting { Size = new System.Drawing.Size(25, 25), BackColor = _layoutContainer.DefaultButtonBackColor };
            ContentManagementControl.ButtonDefaultSetting = settings;

            ButtonPreferencesSetting defaultSetting = new ButtonPreferencesSetting();

            // Only a container whose Name equals "NScale" exactly (ordinal, case-sensitive
            // comparison) gets centred background images and flat style on the default button. The
            // back colour after this block is applied for every layout.
            if (_layoutContainer.Name == "NScale")
            {
                defaultSetting.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                defaultSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            }

            defaultSetting.BackColor = _layoutContainer.DefaultButtonBackColor;
            ButtonPreferencesSetting.Default = defaultSetting;

            #endregion

            #region List Switcher

            // Active and inactive border colours both come from DefaultButtonBorderColor, so the
            // switcher's border colour does not change with its state.
            ListSwitcherControlStyle switcherStyle = new ListSwitcherControlStyle(true);
            switcherStyle.DefaultActiveColor = _layoutContainer.ListSwitcherBackgroundColorActive;
            switcherStyle.DefaultInactiveColor = _layoutContainer.ListSwitcherBackgroundColorInactive;
            switcherStyle.DefaultActiveBorderColor = _layoutContainer.DefaultButtonBorderColor;
            switcherStyle.DefaultInactiveBorderColor = _layoutContainer.DefaultButtonBorderColor;
            switcherStyle.DefaultButtonFlatStyle = _layoutContainer.DefaultButtonFlatStyle;
            ListSwitcherControl.DefaultStyle = switcherStyle;

            #endregion

            // Runs last, after every static style is set. This is the LayoutFactory aliased in the
            // usings, called statically, not the ILayoutFactory instance resolved above.
            LayoutFactory.SetupLayout(_layoutContainer.DevExpressSkin);
        }
    }
}
