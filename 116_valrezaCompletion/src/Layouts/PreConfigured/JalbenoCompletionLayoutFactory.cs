/*
 * Builds a completion layout whose content depends on the profile: custom settings switch the zoom
 * viewer and an extra tab on or off, and a particular profile name adds a tax control. Items are
 * created top-down under a root panel, with a doctype field, a client control and a content tab
 * control holding address, head, amount and §14 tabs. Jump indices grow by tab, and each tab's
 * next-tab button closes its range. Subtrees are registered for highlighting as they are built,
 * and the root is registered last. The container records the tab control's name and, when that tab
 * exists, the misc panel's name.
 */
using System;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.Layouts.PreConfigured
{
    public class JALBENOCompletionLayoutFactory : WinFormLayoutFactoryBase
    {
        public override ConfiguredLayoutContainer Create(Profile profile)
        {
            var container = new ConfiguredLayoutContainer(null);
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            //Border panel
            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = System.Windows.Forms.DockStyle.Fill;

            // The zoom viewer is added unless the setting turns it off, since true is passed as
            // the default value; it is docked at the top with a size of 255.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowZoomViewer, true))
              root.AddViewer(System.Windows.Forms.DockStyle.Top, 255);

            //DocType Field
            var doctypeField = root.CreateDoctypeField(true);
            doctypeField.SetupJumpIndex(1);
            doctypeField.Dock = System.Windows.Forms.DockStyle.Top;

            //Client selection field
            root.CreateClientControl()
                .SetupJumpIndex(50)
                .SetControlSize(new ControlSize(1, 1))
                .Dock = System.Windows.Forms.DockStyle.Top;

            //TabControl
            var tabControl = root.AddTabControl("ContentTabControl");
            tabControl.Location = new System.Drawing.Point(3, 255);
            tabControl.ControlSize = new ControlSize(100, true, 500, false);
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            //Adressdaten
            var invoiceSenderTab = tabControl.CreateTabPage("Adressaten");
            invoiceSenderTab.CreateNextTabButton()
                            .SetupJumpIndex(199);
            var absenderField = invoiceSenderTab.CreateSenderField(false, "SupplierRefId")
                .SetMinimumSize(650, 250)
                .SetupJumpIndex(100);
            // The size set here repeats the 650x250 minimum size given just above, and the field
            // is docked to the top of its tab.
            absenderField.ControlSize = new ControlSize(650, 250, false);
            absenderField.Dock = System.Windows.Forms.DockStyle.Top;

            // Only the sender field's subtree is passed here, so this tab's next-tab button is
            // left to the root-level registration at the end.
            AddAllChildsForHighlighting(absenderField, new AlwaysJump());

            var adressatenPanel = invoiceSenderTab.CreateFlowLayoutPanel("AdressatenPanel", true);
            // 125 and 150 place these two fields after the sender field at 100 and before the
            // next-tab button at 199.
            adressatenPanel.CreateInputField("Warenabsender")
                           .SetupJumpIndex(125);
            adressatenPanel.CreateInputField("Warenempfänger")
                           .SetupJumpIndex(150);
            AddAllChildsForHighlighting(adressatenPanel, new AlwaysJump());

            //Kopfdaten
            var invoiceHeadTab = tabControl.CreateTabPage("Kopfdaten");
            invoiceHeadTab.CreateNextTabButton()
                          .SetupJumpIndex(399);
            //InvoiceHeadPanel
            var invoiceHeadPanel = invoiceHeadTab.CreateFlowLayoutPanel("InvoiceHeadPanel", true);
            // Head fields step by 5 from 300 to 335, the text block takes 340, and the next-tab
            // button at 399 closes the range.
            invoiceHeadPanel.CreateInputField("Rechnungsnummer")
                            .SetupJumpIndex(300);
            invoiceHeadPanel.CreateInputField("Rechnungsdatum")
                            .SetupJumpIndex(305);
            invoiceHeadPanel.CreateInputField("Bestellnummer")
                            .SetupJumpIndex(310);
            invoiceHeadPanel.CreateInputField("Lieferscheinnummer")
                            .SetupJumpIndex(315);
            invoiceHeadPanel.CreateInputField("Leistungsdatum")
                            .SetupJumpIndex(320);
            invoiceHeadPanel.CreateInputField("Buchungsperiode")
                            .SetupJumpIndex(325);
            invoiceHeadPanel.CreateInputField("Sachkonto")
                            .SetupJumpIndex(330);
            invoiceHeadPanel.CreateInputField("Kostenstelle")
                            .SetupJumpIndex(335);

            invoiceHeadPanel.CreateTextBlockField("CIM_IN_ScanKommentar",false)
                .SetupJumpIndex(340)
                .SetControlSize(new ControlSize(666, 108));
            AddAllChildsForHighlighting(invoiceHeadPanel, new AlwaysJump());

            //Beträge
            var invoiceAmountTab = tabControl.CreateTabPage("Beträge");
            invoiceAmountTab.CreateNextTabButton()
                            .SetupJumpIndex(499);
            var amountHeadPanel = invoiceAmountTab.CreatePanel("amountHeadPanel", true);

            // profile.Name must not be null, since ToUpper is called on it; matching the constant
            // depends on that constant being upper-case.
            if (profile.Name.ToUpper() == ProfileNameConstants.BUCHHALTUNG)
            {
                //Buchhaltung: LineItemTax control above LineItems control 
                var lineItemTaxCompeltionControl = new LayoutItem(CompletionControlTypeNames.LineItemTaxCompletionControl, "LineItemTaxCompletionControl")
                {
                    DataSourceName = valreza.CaptureThis.Common.Recognition.InternalNameTableMapper.AccountingTable,
                    Dock = System.Windows.Forms.DockStyle.Top,
                    ControlSize = new ControlSize(600, 350)
                };
                lineItemTaxCompeltionControl.SetMinimumSize(600, 350);
                lineItemTaxCompeltionControl.SetupJumpIndex(400);
                amountHeadPanel.Childs.Add(lineItemTaxCompeltionControl);
            }

            var fillTaxWithPositionData = ConstantCommandNames.FillTaxWithPositionData;
            // The command name is passed both as the first and the third argument, with an empty
            // second one; the button gets an image key and a tooltip and no jump index.
            var fillTaxWithPositionDataButton = amountHeadPanel.CreateShortCutButton(fillTaxWithPositionData, "", fillTaxWithPositionData)
                .AddConfiguration("Image", "arrow_large_up")
                .AddConfiguration("ToolTip", "Daten aus Positionsdaten übernehmen")
                ;

            var lineItemsControl = new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "LineItems") { Dock = System.Windows.Forms.DockStyle.Fill, DataSourceName = valreza.CaptureThis.Common.Recognition.InternalNameTableMapper.InvoiceLineItems };
            lineItemsControl.SetMinimumSize(600, 350);
            lineItemsControl.SetupJumpIndex(450);
            amountHeadPanel.Childs.Add(lineItemsControl);
            // This panel uses OnlyIfNotCompleted rather than AlwaysJump, unlike every other
            // subtree here.
            AddAllChildsForHighlighting(amountHeadPanel, new OnlyIfNotCompleted());

            //§14
            var taxTab = tabControl.CreateTabPage("§14");
            taxTab.CreateNextTabButton()
                  .SetupJumpIndex(799);
            var ustG14Control = new LayoutItem(CompletionControlTypeNames.UstG14Control)
            {
                Dock = System.Windows.Forms.DockStyle.Fill
            };

            ustG14Control.DataSourceName = "UStG14_Text";

            ustG14Control.SetupJumpIndex(700);
            taxTab.Childs.Add(ustG14Control);
            // The Sonstiges tab is off unless the profile setting says otherwise, because false is
            // passed as the default value.
            var showMiscellanenousTabContainer = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false);

            if (showMiscellanenousTabContainer)
            {
                var miscellanenousTab = tabControl.CreateTabPage("Sonstiges");
                miscellanenousTab.CreateNextTabButton()
                    .SetupJumpIndex(950);
                var miscellanenousHeadPanel = miscellanenousTab.CreateFlowLayoutPanel("sonstigesHeadPanel", true);
                // The container keeps only the panel's name, which stays null when the tab is not
                // built; the panel gets no fields here.
                container.MiscellanenousContainer = miscellanenousHeadPanel.Name;
            }
            else
            {
                container.MiscellanenousContainer = null;
            }


            // Both strings must match the name given to AddTabControl above.
            container.LayoutItemToCenterDialogs = "ContentTabControl";
            container.ContentControl = "ContentTabControl";
            container.Root = root;

            //Highlighting items
            AddAllChildsForHighlighting(root, new AlwaysJump());
            return container;
        }

        /// <summary>
        /// Applies a fixed amount-field setup of size 200/false/36, FieldSize 95, no right panel
        /// and jump index 400, and returns the same item so calls can be chained.
        /// </summary>
        LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem)
        {
            layoutItem
                .SetControlSize(new ControlSize(200, false, 36))
                .AddConfiguration("FieldSize", 95)
                .AddConfiguration("ShowRightPanel", false)
                .SetupJumpIndex(400);
            return layoutItem;
        }
    }
}
