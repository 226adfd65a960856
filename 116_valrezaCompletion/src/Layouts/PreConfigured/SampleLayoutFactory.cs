/*
 * Builds a fixed two-tab demonstration layout and ignores the profile and doctype arguments. The
 * root holds the doctype field and a tab control with a supplier page containing the sender field
 * and a basic-data page with nine input fields. Every basic-data field goes through
 * AddSizedInputField, which sets a shared jump index and field size. The sender field and the
 * first two basic fields also get AlwaysJump highlighting. After the tree is complete,
 * TabIndexFiller assigns any tab indices still missing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class SampleLayoutFactory : WinFormLayoutFactoryBase
    {
        public override valreza.CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer Create(valreza.Learning.Domain.Entities.Profiles.Profile profile, valreza.Learning.Domain.Entities.Doctypes.Doctype doctype)
        {
            var container = new ConfiguredLayoutContainer((ILayoutFactory)null);
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            LayoutItemExtension.CreateDoctypeField(root, true).SetupJumpIndex(1).Dock = DockStyle.Top;

            LayoutItem tabControl = LayoutItemExtension.AddTabControl(root, "TabControl");
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;

            LayoutItem supplierPage = LayoutItemExtension.CreateTabPage(tabControl, "Kreditor", -1);
            // Each fluent call returns the same LayoutItem, so the minimum size and jump index 100
            // both end up on the sender field.
            LayoutItem senderField = LayoutItemExtension.CreateSenderField(supplierPage, false, "SupplierRefId", false)
                .SetMinimumSize(680, 350)
                .SetupJumpIndex(100);
            // The default highlight is added first, and its result then receives the AlwaysJump
            // behaviour.
            LayoutItemExtension.AddHighlighting(LayoutItemExtension.AddDefaultHighlight(senderField), new AlwaysJump());

            LayoutItem basicDataPage = LayoutItemExtension.CreateTabPage(tabControl, "Basisdaten", -1);
            LayoutItem basicDataPanel = LayoutItemExtension.CreateFlowLayoutPanel(basicDataPage, "BasicDataPanel", true);

            // Only this field and the next get AlwaysJump; the other seven fields keep only the
            // helper's settings.
            LayoutItemExtension.AddHighlighting(AddSizedInputField(basicDataPanel, "Rechnungsdatum"), new AlwaysJump());
            LayoutItemExtension.AddHighlighting(AddSizedInputField(basicDataPanel, "Rechnungsnummer"), new AlwaysJump());
            AddSizedInputField(basicDataPanel, "Testdatum1");
            AddSizedInputField(basicDataPanel, "Bestellnummer");
            AddSizedInputField(basicDataPanel, "Suchliste 1");
            AddSizedInputField(basicDataPanel, "Synonymliste 1");
            AddSizedInputField(basicDataPanel, "Werteliste 1");
            AddSizedInputField(basicDataPanel, "Volltextsuche (SF)");
            AddSizedInputField(basicDataPanel, "Volltextsuche (WL)");

            container.LayoutItemToCenterDialogs = "TabControl";
            container.Root = root;
            AddAllChildsForHighlighting(root);
            // Runs last, after highlighting, so it sees every item in the finished tree under
            // container.Root.
            new TabIndexFiller().CreateMissingTabIndices(container.Root);
            return container;
        }

        /// <summary>
        /// Every field made here gets jump index 501 and a FieldSize of 200; it returns
        /// AddConfiguration's result so callers can pass it straight to AddHighlighting.
        /// </summary>
        private static LayoutItem AddSizedInputField(LayoutItem parent, string fieldName)
        {
            LayoutItem field = LayoutItemExtension.CreateInputField(parent, fieldName, false, -1).SetupJumpIndex(501);
            return LayoutItemExtension.AddConfiguration(field, "FieldSize", 200);
        }
    }
}
