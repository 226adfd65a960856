/*
 * Builds a fixed completion layout: a root panel holds a viewer, a doctype field and a client
 * control, stacked above a tab control with five tab pages. Each page gets a next-tab button and
 * input controls whose jump indices fall in a per-page block of hundreds, with the button taking
 * that block's 99 slot (199, 399, 499, 699, 799). Field groups are registered for highlighting
 * with either AlwaysJump or OnlyIfNotCompleted, and the root is registered last. The profile
 * argument is not read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class PRILAREL_CompletionLayoutFactory : WinFormLayoutFactoryBase
    {

        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var container = new ConfiguredLayoutContainer(null);

            // Metadata comes from the current local time and the machine name, so two calls give
            // different timestamps.
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            var rootPanel = new LayoutItem("Panel", "RootPanel") { Dock = DockStyle.Fill };

            // The 255 passed here matches the tab control's Y location set below, so change both
            // together.
            rootPanel.AddViewer(DockStyle.Top, 255);
            rootPanel.CreateDoctypeField(true).SetupJumpIndex(1).Dock = DockStyle.Top;
            // Jump index 50 places the client control after the doctype field (1) and before the
            // sender page (100).
            rootPanel.CreateClientControl().SetupJumpIndex(50).SetControlSize(new ControlSize(1, 1)).Dock = DockStyle.Top;


            // This name is reused as a string for the dialog-centering and content settings near
            // the end.
            var tabControl = rootPanel.AddTabControl("ContentTabControl");
            tabControl.Location = new Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = DockStyle.Fill;


            var senderLayoutItem = tabControl.CreateTabPage(
                "Absender",
                1);
            senderLayoutItem.CreateNextTabButton().SetupJumpIndex(199);

            // The sender field takes jump index 100, and the page's button takes 199.
            senderLayoutItem.CreateSenderField(false, "SupplierRefId", false).SetMinimumSize(680, 350).SetupJumpIndex(100);
            this.AddAllChildsForHighlighting(senderLayoutItem, new AlwaysJump());


            var headerLayoutItem = tabControl.CreateTabPage("Kopfdaten", 3);
            headerLayoutItem.CreateNextTabButton().SetupJumpIndex(399);

            // The panel's name is later stored as MiscellanenousContainer, so renaming the panel
            // changes that reference.
            var panel = headerLayoutItem.CreateFlowLayoutPanel("InvoiceHeadPanel", true);

            // Indices 300 to 308 follow field order; new fields need a free index below 399,
            // avoiding 309 and 350.
            panel.CreateInputField("Rechnungsnummer").SetupJumpIndex(300);
            panel.CreateInputField("Rechnungsdatum").SetupJumpIndex(301);
            panel.CreateInputField("Bestellnummer").SetupJumpIndex(302);
            panel.CreateInputField("Lieferscheinnummer").SetupJumpIndex(303);
            panel.CreateInputField("Leistungsdatum").SetupJumpIndex(304);
            panel.CreateInputField("Sachkonto").SetupJumpIndex(305);
            panel.CreateInputField("Kostenstelle").SetupJumpIndex(306);
            panel.CreateInputField("Mieteinheit").SetupJumpIndex(307);
            panel.CreateInputField("Sammelbetrag").SetupJumpIndex(308);
            // The extra field exists only when the host is named VALREZA-PC4, so layouts built
            // elsewhere lack jump index 309.
            if (EnvironmentTools.MachineName.ToUpper() == "VALREZA-PC4")
            {//Achtung nur hier zum Testen!
                panel.CreateInputField("Testwerteliste").SetupJumpIndex(309);
            }
            // Index 350 leaves 310 to 349 free between the fixed fields and this text block.
            panel.CreateTextBlockField("CIM_IN_ScanKommentar", false).SetupJumpIndex(350).SetControlSize(new ControlSize(666, 108));

            container.MiscellanenousContainer = panel.Name;

            // Runs after every field has been added, so the machine-dependent field is already
            // among the panel's children.
            this.AddAllChildsForHighlighting(panel, new AlwaysJump());


            var amountLayoutItem = tabControl.CreateTabPage("Beträge", 4);
            amountLayoutItem.CreateNextTabButton().SetupJumpIndex(499);

            //Gesonderter Block, daher nicht in die Methode
            var amountHeadLayoutItem = amountLayoutItem.CreatePanel("amountHeadPanel", true);

            // Positions form a grid: rows at Y 0, 36, 72, 108 and 144 step by the 36 height, and
            // columns at X 0, 200, 400 and 600 step by the 200 width set in
            // UpdateAmountLayoutItem.
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Währung").SetLocation(0, 0));

            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Netto 19").SetLocation(0, 36));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("19-Prozent-Steuer").SetLocation(200, 36));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("StSchlüssel19").SetLocation(400, 36));

            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Brutto").SetLocation(600, 36));

            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Netto 7").SetLocation(0, 72));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("7-Prozent-Steuer").SetLocation(200, 72));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("StSchlüssel 7").SetLocation(400, 72));

            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Netto 0").SetLocation(0, 108));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("StSchlüssel 0").SetLocation(400, 108));

            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Netto Gesamt").SetLocation(0, 144));
            UpdateAmountLayoutItem(amountHeadLayoutItem.CreateInputField("Steuer Gesamt").SetLocation(200, 144));

            // This is the only group registered with OnlyIfNotCompleted instead of AlwaysJump.
            this.AddAllChildsForHighlighting(amountHeadLayoutItem, new OnlyIfNotCompleted());


            var detailLayoutItem = tabControl.CreateTabPage("Positionsdaten", 5);
            detailLayoutItem.CreateNextTabButton().SetupJumpIndex(699);


            // The first argument is an assembly-qualified type name, unlike the short names used
            // elsewhere.
            var invDetail_items = new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
                                                   "LineItems");
            invDetail_items.Dock = DockStyle.Fill;
            invDetail_items.DataSourceName = "Invoice Line Items";
            invDetail_items.SetupJumpIndex(600);
            // The item is added straight to Childs, not through a Create helper, so Dock, data
            // source and jump index are set by hand above.
            detailLayoutItem.Childs.Add(invDetail_items);


            var standardLayoutItem = tabControl.CreateTabPage("§14", 6);
            standardLayoutItem.CreateNextTabButton().SetupJumpIndex(799);

            var ust14_items = new LayoutItem("UstG14Control");
            ust14_items.Dock = DockStyle.Fill;
            ust14_items.DataSourceName = "UStG14_Text";
            ust14_items.SetupJumpIndex(700);
            standardLayoutItem.Childs.Add(ust14_items);

            // Both settings must match the tab control name given at creation.
            container.LayoutItemToCenterDialogs = "ContentTabControl";
            container.ContentControl = "ContentTabControl";
            container.Root = rootPanel;
            // The root is registered last, once every page and field is attached.
            this.AddAllChildsForHighlighting(rootPanel, new AlwaysJump());
            
            return container;
        }

        /// <summary>
        /// Every amount field gets the same size (200 by 36), FieldSize 95, no right panel and jump
        /// index 400. The same instance is returned for chaining, though Create ignores the result.
        /// </summary>
        private LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem)
        {
            layoutItem.SetControlSize(new ControlSize(200, false, 36)).AddConfiguration("FieldSize", 95).AddConfiguration("ShowRightPanel", false).SetupJumpIndex(400);
            return layoutItem;
        }
    }
}
