/*
 * Builds a fixed single-page layout tree of WinForms layout items for a profile. The profile's
 * custom settings choose whether a viewer and the optional Sonstiges and Metadaten tabs are added.
 * A head flow panel and a tab control hang off one fill-docked root panel. Each input gets a jump
 * index, and AddAllChildsForHighlighting is applied to sub-containers and finally to the whole
 * root. The finished tree and the names of key containers are returned in a
 * ConfiguredLayoutContainer.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using System;
using System.Windows.Forms;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Translation.Service;
using System.Drawing;
using Ninject;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class SinglePageBuchhaltungLayoutFactory2 : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Builds a new container on each call and fills it from top to bottom: stamps, root, head
        /// fields, tabs, then the settings that refer to those items by name.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var configuration = new ConfiguredLayoutContainer(null);
            // Stamps the creation time and machine on the returned container.
            configuration.LastChangedOn = DateTime.Now;
            configuration.CreatedBy = EnvironmentTools.MachineName;
            // Root container - Fill
            var rootPanel = new LayoutItem("Panel", "RootPanel");
            rootPanel.Dock = DockStyle.Fill;
            // The viewer is shown unless the profile explicitly turns it off, because the default
            // passed here is true.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowZoomViewer, true))
            {
                // Viewer - Top
                rootPanel.AddViewer(DockStyle.Top, 255);
            }

            // *********************************
            // Input parameters
            // *********************************
            var inputFlow = rootPanel.CreateFlowLayoutPanel("HeadPanel", true);
            inputFlow.ControlSize = new ControlSize(300, 40);
            inputFlow.Dock = DockStyle.Top;
            // Jump indices run from the head fields (1, 5, 6) through the tab contents (700–980),
            // which keeps the head fields lowest.
            inputFlow.CreateDoctypeField(true).SetupJumpIndex(1);
            var subDocType = inputFlow.CreateInputField("SubDoctype", false);
            subDocType.SetupJumpIndex(5);
            var transactionType = inputFlow.CreateInputField("TransactionType", false);
            transactionType.SetupJumpIndex(6);
            // Applied to the head panel now, and again to the root at the end once every tab
            // exists.
            AddAllChildsForHighlighting(inputFlow, new AlwaysJump());

            // *********************************
            // Tabbed control
            // *********************************
            var containerTabControl = rootPanel.AddTabControl("ContentTabControl");
            // The Y offset matches the 255 height given to the viewer above, although Dock is set
            // to Fill right afterwards.
            containerTabControl.Location = new Point(3, 255);
            containerTabControl.ControlSize = new ControlSize(100, true, 500, false);
            containerTabControl.Dock = DockStyle.Fill;
            // The translator is resolved from the Ninject kernel and used only for the Pruefung
            // and Sonstiges tab captions.
            var translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // *********************************
            // Tab: Erfassung
            // *********************************
            var mainTab = containerTabControl.CreateTabPage("Erfassung");
            // The next-tab button (799) sits after the grid (700) in jump order, so it is reached
            // once the grid is done.
            mainTab.CreateNextTabButton().SetupJumpIndex(799);
            // The control is named by an assembly-qualified type string, so a change to that
            // assembly's name or version must be mirrored here.
            var lineItemsGrid = new LayoutItem("valreza.Maintenance.Completion.Controls.TestCompletionControl, valreza.Maintenance.Completion, Version=1.0.0.0, Culture=neutral, PublicKeyToken=5cac9f70c8bc7947", "LineItems") { Dock = DockStyle.Fill };
            lineItemsGrid.DataSourceName = "Invoice Line Items";
            lineItemsGrid.SetupJumpIndex(700);
            mainTab.Childs.Add(lineItemsGrid);
            AddAllChildsForHighlighting(mainTab, new AlwaysJump());

            // *********************************
            // Tab: UStG14
            // *********************************
            var checkTab = containerTabControl.CreateTabPage(translator.Translate(TranslationKeys.Pruefung));
            checkTab.CreateNextTabButton().SetupJumpIndex(799);
            // This tab, like the others, has no AddAllChildsForHighlighting call of its own and is
            // covered by the final call on the root.
            var ustg14Grid = new LayoutItem(CompletionControlTypeNames.UstG14Control) { Dock = DockStyle.Fill };
            ustg14Grid.DataSourceName = "UStG14_Text";
            ustg14Grid.SetupJumpIndex(700);
            checkTab.Childs.Add(ustg14Grid);
            // *********************************
            // Tab: Sonstiges
            // *********************************
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false))
            {
                // Only built when the profile opts in, since the default here is false; its fields
                // take jump indices 900–909 and the tab button takes 950.
                var otherTab = containerTabControl.CreateTabPage(translator.Translate(TranslationKeys.Sonstiges));
                otherTab.CreateNextTabButton().SetupJumpIndex(950);
                var otherControlsHead = otherTab.CreateFlowLayoutPanel("sonstigesHeadPanel", true);
                otherControlsHead.CreateInputField("UserDefined1", false).SetupJumpIndex(900);
                otherControlsHead.CreateInputField("UserDefined2", false).SetupJumpIndex(901);
                otherControlsHead.CreateInputField("UserDefined3", false).SetupJumpIndex(902);
                otherControlsHead.CreateInputField("UserDefined4", false).SetupJumpIndex(903);
                otherControlsHead.CreateInputField("UserDefined5", false).SetupJumpIndex(904);
                otherControlsHead.CreateInputField("UserDefined6", false).SetupJumpIndex(905);
                otherControlsHead.CreateInputField("UserDefined7", false).SetupJumpIndex(906);
                otherControlsHead.CreateInputField("UserDefined8", false).SetupJumpIndex(907);
                otherControlsHead.CreateInputField("UserDefined9", false).SetupJumpIndex(908);
                otherControlsHead.CreateInputField("UserDefined10", false).SetupJumpIndex(909);
                // set miscellanenous
                configuration.MiscellanenousContainer = otherControlsHead.Name;
            }
            else
            {
                // Set explicitly so the returned container never names a misc panel that was not
                // built.
                configuration.MiscellanenousContainer = null;
            }

            // *********************************
            // Tab: Metadaten
            // *********************************
            var showMetadataTabControl = false;
            // The local is only the default value passed to the lookup, so the tab appears only
            // when the profile enables it.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMetadataTabControl, showMetadataTabControl))
            {
                var metadataTab = containerTabControl.CreateTabPage("Metadaten");
                metadataTab.CreateNextTabButton().SetupJumpIndex(950);
                var metadataHead = metadataTab.CreateFlowLayoutPanel("metadataHeadPanel", true);
                // All four metadata fields share jump index 980, so their relative order comes
                // from somewhere other than the index.
                metadataHead.CreateInputField("Barcode", false).SetupJumpIndex(980);
                metadataHead.CreateInputField("FileName", false).SetupJumpIndex(980);
                metadataHead.CreateInputField("OriginalFileName", false).SetupJumpIndex(980);
                metadataHead.CreateInputField("DocumentInputDate", false).SetupJumpIndex(980);
            }

            // Settings
            configuration.LayoutItemToCenterDialogs = "ContentTabControl";
            // These strings must match the name given to the tab control above, or they will point
            // at no item.
            configuration.ContentControl = "ContentTabControl";
            configuration.Root = rootPanel;
            AddAllChildsForHighlighting(rootPanel, new AlwaysJump());
            return configuration;
        }

        /// <summary>
        /// Shifts an item right by 16 pixels per column and widens it. For column 2, X grows by 32,
        /// the width becomes 216, FieldSize becomes 111 and the jump index is 400. The row argument
        /// is ignored.
        /// </summary>
        private LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem, int column, int row)
        {
            int shift = 16;
            // Column 0 keeps its position and only gets the size and configuration changes.
            if (column != 0)
            {
                layoutItem.SetLocation(layoutItem.Location.X + (shift * column), layoutItem.Location.Y);
            }

            layoutItem.SetControlSize(new ControlSize(200 + shift, false, 36))
                    .AddConfiguration("FieldSize", 95 + shift)
                    .AddConfiguration("ShowRightPanel", false)
                    .SetupJumpIndex(400);

            return layoutItem;
        }
    }
}
