/*
 * Builds the declarative layout tree for a single-page accounting completion screen and returns it
 * wrapped in a ConfiguredLayoutContainer. Create starts from a fill-docked root panel and adds an
 * optional viewer, a head panel and a tab control whose pages hold addressee, invoice, amount,
 * check, distribution, miscellaneous and metadata fields. Profile custom settings and a DebugTools
 * machine check choose which controls exist and where some field groups go. Most controls get a
 * jump index from one running counter, so creation order sets keyboard order. Each group is then
 * registered for highlighting with a jump rule, and UpdateAmountLayoutItem sizes and places the
 * grid of amount fields.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.Layouts.Configured;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Lays out one page of accounting fields and hands the finished tree to the completion
    /// framework through the Create override of WinFormLayoutFactoryBase.
    /// </summary>
    public class SinglePageBuchhaltungLayoutFactory : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Builds a new tree on each call, with no state kept between calls. The profile drives
        /// every optional part, and the doctype is used only to choose the data source of the line
        /// item grid. Jump index ranges are roughly 1–6 for the head, from 102 for the addressee
        /// page, 400 for the amount grid, 700–799 for the check page, 800–899 for distribution and
        /// 900–980 for the last tabs.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile, Doctype doctype)
        {
            // Stamps the container with the build time and the machine name, so each call produces
            // a container stamped at that moment.
            ConfiguredLayoutContainer configuredLayout = new ConfiguredLayoutContainer(null)
            {
                LastChangedOn = DateTime.Now,
                CreatedBy = EnvironmentTools.MachineName
            };
            // 
            // RootPanel
            // 
            LayoutItem RootPanel = new LayoutItem("Panel", "RootPanel") { Dock = DockStyle.Fill };

            // The zoom viewer is on unless the profile turns it off. Its height of 255 matches the
            // Y location given to ContentTabControl further down.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowZoomViewer, true))
                RootPanel.AddViewer(DockStyle.Top, 255);
            
            // 
            // HeadPanel
            // 
            LayoutItem HeadPanel = RootPanel.CreateFlowLayoutPanel("HeadPanel", true);

            // Gives the doctype, sub doctype and transaction type fields a fixed 300×40 strip
            // docked above the tab control.
            HeadPanel.ControlSize = new ControlSize(300, 40);
            HeadPanel.Dock = DockStyle.Top;
            // 
            // DoctypeField
            // 
            HeadPanel.CreateDoctypeField(true).SetupJumpIndex(1);

            // "SubDoctype"
            HeadPanel.CreateInputField("SubDoctype", false).SetupJumpIndex(5);

            // "TransactionType"
            HeadPanel.CreateInputField("TransactionType", false).SetupJumpIndex(6);

            // Head fields always take part in jump navigation, whatever their completion state.
            AddAllChildsForHighlighting(HeadPanel, new AlwaysJump()); 

            // 
            // ContentTabControl
            // 
            LayoutItem ContentTabControl = RootPanel.AddTabControl("ContentTabControl");

            // Y = 255 sits just under the optional 255-high viewer, but the Fill dock set two
            // lines later decides the final bounds in WinForms.
            ContentTabControl.Location = new Point(3, 255);
            // Uses the same constructor form as the additionalAmountPanel sizes, where a flag
            // follows each dimension.
            ContentTabControl.ControlSize = new ControlSize(width: 100, true, height: 500, false);
            ContentTabControl.Dock = DockStyle.Fill;
            // 
            // AdressatenTabPage
            // 
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // Evaluated once. When true, the workflow and confidentiality fields move off the
            // addressee panel onto a separate distribution tab, and the field counts and jump
            // indices shift to match.
            bool isValrezaPC = DebugTools.IsCurrentPc(DebugTools.CompanyPc.valreza);

          
            // Dock Fill is set on the tab page so that the stacked top-docked panels below share
            // its full client area.
            LayoutItem AdressatenTabPage = ContentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Adressaten, "Adressaten"));
            AdressatenTabPage.Dock = DockStyle.Fill;

            // The name "HeadPanel" is also used for the main head panel, so the two layout items
            // share a name in different parents.
            LayoutItem AdressatenHeadPanel = AdressatenTabPage.CreateFlowLayoutPanel("HeadPanel", true);


            AdressatenHeadPanel.Dock = DockStyle.Top;
            AdressatenHeadPanel.AutoScroll = false;
            AdressatenHeadPanel.AutoSize = true;

            // The client control is always created. The profile settings below only decide whether
            // it is shown at full size or shrunk almost to nothing.
            LayoutItem ClientRecognitionControlsFlowLayoutPanel2 = AdressatenHeadPanel.CreateClientControl();

            ClientRecognitionControlsFlowLayoutPanel2
                .SetupJumpIndex(102);
            // The show-client-control setting falls back to the client-recognition setting. With
            // recognition enabled and no explicit show setting, the control is shown. With neither
            // setting present, both default to false and it is hidden.
            bool enableClientRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);
            bool showClientControl =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowClientControl,
                    enableClientRecognition);
            // When shown, the control is docked top at 650×140 but still grows with its content
            // because AutoSize is on.
            if (showClientControl == true)
            {
                ClientRecognitionControlsFlowLayoutPanel2
                  .SetControlSize(new ControlSize(width: 650, height: 140));
                ClientRecognitionControlsFlowLayoutPanel2.Dock = DockStyle.Top;
                ClientRecognitionControlsFlowLayoutPanel2.AutoSize = true;

                AddAllChildsForHighlighting(ClientRecognitionControlsFlowLayoutPanel2, new AlwaysJump());
            }
            else
            {
                // When hidden, the control is shrunk to 1×1, capped there by MaximumSize and
                // docked to the bottom, so it takes almost no space but keeps jump index 102. It
                // is not registered for highlighting in this branch.
                ClientRecognitionControlsFlowLayoutPanel2
                  .SetControlSize(new ControlSize(width: 1, height: 1));
                ClientRecognitionControlsFlowLayoutPanel2.MaximumSize = new Size(1, 1);
                ClientRecognitionControlsFlowLayoutPanel2.AutoSize = false;
                ClientRecognitionControlsFlowLayoutPanel2.Dock = DockStyle.Bottom;
            }
            // 
            // SenderPanel
            // 
            LayoutItem SenderPanel = AdressatenHeadPanel.CreateSenderField(false, "SupplierRefId").SetupJumpIndex(105);

            // The receiver block is off by default. When it is on, the receiver control is added
            // to the tab page itself, not to the addressee head panel that holds the sender field.
            var showReceiverControl =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowReceiverControl, false);

            if (showReceiverControl == true)
            {
                // 
                // ReceiverPanel
                // 
                LayoutItem ReceiverControl = AdressatenTabPage.CreateReceiverField("DebitorNumber").SetupJumpIndex(106);
                // Setting minimum and maximum to the same 650×180 size pins the receiver control
                // to a fixed size whatever the docking or content.
                ReceiverControl
                .SetControlSize(new ControlSize(width: 650, height: 180))
                .SetMinimumSize(ReceiverControl.ControlSize)
                .SetMaximumSize(ReceiverControl.ControlSize);
                ReceiverControl.Dock = DockStyle.Top;
                AddAllChildsForHighlighting(ReceiverControl, new AlwaysJump());
            }
            // The sender panel is registered after the optional receiver block, but it was created
            // before it, with jump index 105 between client (102) and receiver (106).
            AddAllChildsForHighlighting(SenderPanel, new AlwaysJump());
            // 
            // AdressatenPanel
            // 
            LayoutItem AdressatenPanel = AdressatenTabPage.CreateFlowLayoutPanel(nameof(AdressatenPanel), true);
            // The chained assignment sets both the panel's TabIndex and the starting value of the
            // running jump counter to 110. Every later flowCounter++ continues from here across
            // panels.
            int flowCounter = AdressatenPanel.TabIndex = 110;
            AdressatenPanel.Dock = DockStyle.Top;

            // Eleven fields here always take indices 110 to 120. When the machine check is true,
            // InvoiceNumber further down gets 121.
            AdressatenPanel.CreateInputField("ObjectNumber", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("AreaCode", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("AccountingArea", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("RentalUnit", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("Tenant", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("Owner", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("ActivityNumber", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("SenderOfGoods", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("SenderGLN", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("ReceiverOfGoods", false).SetupJumpIndex(flowCounter++);
            AdressatenPanel.CreateInputField("ReceiverGLN", false).SetupJumpIndex(flowCounter++);
            // Without the machine check, seven workflow fields take 121–127, then two take 128–129
            // and two take 130–131, so InvoiceNumber gets 132. With a debugger attached, the three
            // state and comment pairs add six more, and InvoiceNumber gets 138.
            if (!isValrezaPC)
            {
                AdressatenPanel.CreateInputField("ContactAtReceiver", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("DepartmentAtReceiver", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("IsConfidential", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("ConfidentialityLevel", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("WorkflowAccessGroup", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("WorkflowStep1User", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("JalretorWorkflowStep1User", false).SetupJumpIndex(flowCounter++);
                // The step state and comment fields are created only while a debugger is attached,
                // which changes every later jump index in this sequence.
                if (Debugger.IsAttached)
                {
                    AdressatenPanel.CreateInputField("WorkflowStep1State", false).SetupJumpIndex(flowCounter++);
                    AdressatenPanel.CreateInputField("WorkflowStep1Comment", false).SetupJumpIndex(flowCounter++);
                }

                AdressatenPanel.CreateInputField("JalretorWorkflowStep2User", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("WorkflowStep2User", false).SetupJumpIndex(flowCounter++);
                if (Debugger.IsAttached)
                {
                    AdressatenPanel.CreateInputField("WorkflowStep2State", false).SetupJumpIndex(flowCounter++);
                    AdressatenPanel.CreateInputField("WorkflowStep2Comment", false).SetupJumpIndex(flowCounter++);
                }

                AdressatenPanel.CreateInputField("WorkflowStep3User", false).SetupJumpIndex(flowCounter++);
                AdressatenPanel.CreateInputField("JalretorWorkflowStep3User", false).SetupJumpIndex(flowCounter++);
                if (Debugger.IsAttached)
                {
                    AdressatenPanel.CreateInputField("WorkflowStep3State", false).SetupJumpIndex(flowCounter++);
                    AdressatenPanel.CreateInputField("WorkflowStep3Comment", false).SetupJumpIndex(flowCounter++);
                }
            }
            // The panel is registered first, then the whole addressee tab page, both with the
            // always-jump rule.
            AddAllChildsForHighlighting(AdressatenPanel, new AlwaysJump()); 
            AddAllChildsForHighlighting(AdressatenTabPage, new AlwaysJump());
            // 
            // InvoiceHeadPanel
            // 
            LayoutItem InvoiceHeadPanel = AdressatenTabPage.CreateFlowLayoutPanel(nameof(InvoiceHeadPanel), true);

            // AutoSize lets the invoice panel grow to fit its flowing fields, since scrolling is
            // off.
            InvoiceHeadPanel.Dock = DockStyle.Top;
            InvoiceHeadPanel.AutoSize = true;
            InvoiceHeadPanel.AutoScroll = false;

            // The invoice fields continue the shared counter, so their indices depend on how many
            // addressee fields were created above.
            InvoiceHeadPanel.CreateInputField("InvoiceNumber", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("InvoiceDate", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("OrderNo", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("JobNumber", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("DeliveryNoteNumber", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("ServiceDate", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("AccountingPeriod", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("DocumentContext", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("CostType", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingText", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingText2", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingComment1", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingComment2", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingComment3", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("ImpersonalAccount", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PostingAccount", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("CostCentre", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("CostObject", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("AccountingAttribute1", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("AccountingAttribute2", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("AccountingAttribute3", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("Project", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PaymentType", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("PayLock", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("CheckStatus", false).SetupJumpIndex(flowCounter++);
            InvoiceHeadPanel.CreateInputField("AccountingBusinessKey", false).SetupJumpIndex(flowCounter++);

            // Chooses how the ten payment condition fields are shown: placed by hand in a group
            // box, or appended to the flowing invoice panel. The field names and their jump order
            // are the same in both branches.
            bool enableCondition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions, false);
            if (enableCondition == true)
            {

                // The group box is a child of the flow panel, so it flows as one block, while its
                // own children use absolute locations.
                LayoutItem Zahlungskonditionen = InvoiceHeadPanel.CreateGroupBox("Zahlungskonditionen");
                // Each line is 36 high. Rows start at lineOffset = 12 + 10 = 22, so row n (from 0)
                // sits at Y = 22 + 36·n: 22, 58, 94, 130, 166 and 202.
                const int lineHeight = 36;
                int topOffset = 10;
                int padding = 12;
                int lineOffset = padding + topOffset;

                // Box size = 333·2 + 2·12 = 690 wide and 6·36 + 10 + 2·12 = 250 high, enough for
                // six rows. The group box takes a jump index before its fields.
                Zahlungskonditionen.SetupJumpIndex(flowCounter++).SetControlSize(new ControlSize(
                  width: 333 * 2 + 2 * padding,
                   6 * lineHeight + topOffset + 2 * padding
                   ));
                // The two payment condition fields span a full row, 663 wide at X = 12. The date
                // and discount fields below come in pairs of 333-wide cells at X = 12 and X = 330
                // + 12 = 342.
                LayoutItem LabelFormControl1 = Zahlungskonditionen
                    .CreateInputField("PaymentConditionDocument", false);
                // Here ControlSize is assigned directly, while the paired fields below use
                // SetControlSize in the fluent chain.
                LabelFormControl1.ControlSize =
                  new ControlSize(width: 663, false, height: lineHeight);
                LabelFormControl1
                    .SetLocation(padding, lineOffset).SetupJumpIndex(flowCounter++);

                LayoutItem LabelFormControl2 = Zahlungskonditionen
                  .CreateInputField("PaymentConditionFibu", false);
                LabelFormControl2.ControlSize =
                  new ControlSize(width: 663, false, height: lineHeight);
                LabelFormControl2
                  .SetLocation(padding, lineHeight + lineOffset).SetupJumpIndex(flowCounter++);

                // Row 2, at Y = 2·36 + 22 = 94, holds the value date on the left and the due date
                // on the right. The three cash discount pairs take rows 3 to 5.
                Zahlungskonditionen.CreateInputField("PaymentValueDate", false)
                  .SetLocation(padding, 2 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));

                Zahlungskonditionen.CreateInputField("PaymentDueDate", false)
                  .SetLocation(330 + padding, 2 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));

                Zahlungskonditionen.CreateInputField("PaymentCDiscount1ToDate", false)
                  .SetLocation(padding, 3 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));


                Zahlungskonditionen.CreateInputField("PaymentCDiscount1Percent", false)
                  .SetLocation(330 + padding, 3 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));

                Zahlungskonditionen.CreateInputField("PaymentCDiscount2ToDate", false)
                  .SetLocation(padding, 4 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));


                Zahlungskonditionen.CreateInputField("PaymentCDiscount2Percent", false)
                  .SetLocation(330 + padding, 4 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));

                Zahlungskonditionen.CreateInputField("PaymentCDiscount3ToDate", false)
                  .SetLocation(padding, 5 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));


                Zahlungskonditionen.CreateInputField("PaymentCDiscount3Percent", false)
                  .SetLocation(330 + padding, 5 * lineHeight + lineOffset).SetupJumpIndex(flowCounter++)
                  .SetControlSize(new ControlSize(width: 333, height: 36));
            }
            else
            {
                // Without the group box, the same ten fields flow one after another in the invoice
                // panel and take the next counter values.
                InvoiceHeadPanel.CreateInputField("PaymentConditionDocument", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentConditionFibu", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentValueDate", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentDueDate", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount1ToDate", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount1Percent", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount2ToDate", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount2Percent", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount3ToDate", false).SetupJumpIndex(flowCounter++);
                InvoiceHeadPanel.CreateInputField("PaymentCDiscount3Percent", false).SetupJumpIndex(flowCounter++);
            }

            // Points the miscellaneous container at the invoice panel by name. The tab branch
            // further down sets this property again in both of its cases.
            configuredLayout.MiscellanenousContainer = InvoiceHeadPanel.Name;

            AddAllChildsForHighlighting(InvoiceHeadPanel, new AlwaysJump()); 
            // 
            // amountHeadPanel
            // 
            LayoutItem amountHeadPanel = AdressatenTabPage.CreatePanel(nameof(amountHeadPanel), true);
            // Top docking with AutoSize makes this panel grow to the height of whatever amount,
            // table and line item controls are added below.
            amountHeadPanel.Dock = DockStyle.Top;
            amountHeadPanel.AutoScroll = false;
            amountHeadPanel.AutoSize = true;

            // Four settings, all off by default, decide the amount area. The fields setting adds
            // the hand-placed amount grid, the table setting adds the tax table, the line item
            // setting adds the position grid and the commodities setting adds the ERP controls.
            bool accountingWithFields = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_WithFields, false);
            bool accountingWithAccountingTable = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_WithAccountingTable, false);
            bool accountingWithLineItemData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_WithLineItemData, false);
            bool canFillPositionsFromCommoditiesManagement = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, false);
            // The amount fields go into amountHeadPanel by default, or into a separate 200-high
            // top panel when a table or line item grid is also shown.
            if (accountingWithFields)
            {

                LayoutItem activeLayoutPanel = amountHeadPanel;
                // Setting IsHeigthInPercent to false makes the height of 200 an absolute value.
                // The height is recalculated after the fields are placed.
                if (accountingWithAccountingTable || accountingWithLineItemData)
                {
                    // 
                    // amountFieldHeadPanel
                    // 
                    LayoutItem amountFieldHeadPanel =
                  AdressatenTabPage.CreatePanel(nameof(amountFieldHeadPanel), true);
                    amountFieldHeadPanel.Dock = DockStyle.Top;
                    amountFieldHeadPanel.ControlSize.IsHeigthInPercent = false;
                    amountFieldHeadPanel.ControlSize.Height = 200;
                    activeLayoutPanel = amountFieldHeadPanel;
                }

                // These zero-based column and row numbers feed UpdateAmountLayoutItem, which uses
                // the column to add border spacing. The row number is passed in, but the helper
                // does not use it.
                const int column1 = 0;
                const int column2 = 1;
                const int column3 = 2;
                const int column4 = 3;

                const int row1 = 0;
                const int row2 = 1;
                const int row3 = 2;
                const int row4 = 3;
                const int row5 = 4;
                const int row6 = 5;
                const int row7 = 6;

                // Base locations use 200-pixel columns (X = 0, 200, 400, 600) and 36-pixel rows (Y
                // = 0 to 216). The helper then shifts each field right by 16 times its column
                // number.
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("CurrencyUnit", false).SetLocation(0, 0), column1, row1);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("Net", false).SetLocation(0, 36), column1, row2);
                // Column 2 gets index 1, so the helper shifts the field from X = 200 to X = 216.
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("VAT", false).SetLocation(200, 36), column2, row2);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("TaxRateKey1", false).SetLocation(400, 36), column3, row2);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("Gross", false).SetLocation(600, 36), column4, row2);

                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("Net2", false).SetLocation(0, 72), column1, row3);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("VAT2", false).SetLocation(200, 72), column2, row3);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("TaxRateKey2", false).SetLocation(400, 72), column3, row3);

                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("Net3", false).SetLocation(0, 108), column1, row4);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("UsedPartsTax", false).SetLocation(0 + 200, 108), column2, row4);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("TaxRateKey3", false).SetLocation(0 + 400, 108), column3, row4);

                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("NetTotal", false).SetLocation(0, 144), column1, row5);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("VatTotal", false).SetLocation(0 + 200, 144), column2, row5);

                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("InvoiceValueOfGoods", false).SetLocation(0, 180), column1, row6);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("PackagingAndShipping", false).SetLocation(0 + 200, 180), column2, row6);

                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("DiscountTotal", false).SetLocation(0, 216), column1, row7);
                UpdateAmountLayoutItem(activeLayoutPanel.CreateInputField("TotalDiscountRate", false).SetLocation(200, 216), column2, row7);

                // Fits the separate amount panel to its contents. The lowest row is at Y = 216 and
                // the helper sets each height to 36, so the height becomes 252 in place of 200.
                if (accountingWithAccountingTable || accountingWithLineItemData)
                {
                    activeLayoutPanel.ControlSize.Height =
                    activeLayoutPanel
                      .Childs.Max(x => x.Location.Y + x.ControlSize.Height);
                }
            }

            // The tax table and any extra amount fields are added straight to amountHeadPanel,
            // below the amount grid's own area.
            if (accountingWithAccountingTable)
            {
                // The seven-field extra panel is used when positions can be filled from
                // commodities management, or when the profile display name contains a certain
                // lowercase substring, in any case.
                if (canFillPositionsFromCommoditiesManagement || profile.DisplayName.ToLower().Contains("brightvale"))
                {
                    // 
                    // additionalAmountPanel
                    // 
                    LayoutItem additionalAmountPanel = amountHeadPanel.CreateFlowLayoutPanel(nameof(additionalAmountPanel), true);

                    additionalAmountPanel.Dock = DockStyle.Top;
                    additionalAmountPanel.AutoSize = true;
                    additionalAmountPanel.AutoScroll = false;
                    additionalAmountPanel.ControlSize = new ControlSize(width: 100, true, height: 144);

                    additionalAmountPanel.CreateInputField("InvoiceValueOfGoods", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("PackagingAndShipping", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("Packaging", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("Shipping", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("UsedPartsTax", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("DiscountTotal", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("TotalDiscountRate", false).SetupJumpIndex(flowCounter++);
                    AddAllChildsForHighlighting(additionalAmountPanel, new AlwaysJump());
                }
                else if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false))
                {


                    // 
                    // additionalAmountPanel
                    // 
                    LayoutItem additionalAmountPanel = amountHeadPanel.CreateFlowLayoutPanel(nameof(additionalAmountPanel), true);

                    // The other extra panel holds only two household service fields in a single
                    // 36-high row.
                    additionalAmountPanel.Dock = DockStyle.Top;
                    additionalAmountPanel.ControlSize = new ControlSize(width: 100, true, height: 36);

                    additionalAmountPanel.CreateInputField("HouseholdServiceAmount", false).SetupJumpIndex(flowCounter++);
                    additionalAmountPanel.CreateInputField("HouseholdServiceType", false).SetupJumpIndex(flowCounter++);
                    AddAllChildsForHighlighting(additionalAmountPanel, new AlwaysJump());
                }


                // 
                // TableLayoutPanel accountingTable
                // 


                var completionAccountingTableHeight =
                  profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_CompletionAccountingTableHeight, 200);
                // Built directly as a LayoutItem of the tax table type and bound to the
                // AccountingTable data source. Its height comes from the profile, 200 by default.
                var accountingTable = new LayoutItem(CompletionControlTypeNames.LineItemTaxCompletionControl, "LineItemTaxCompletionControl")
                {
                    DataSourceName = "AccountingTable",
                    ControlSize = new ControlSize(width: 600, height: completionAccountingTableHeight)
                };
                // Docks at the bottom when the amount fields exist and at the top when they don't,
                // the same rule used by the buttons and grids below.
                accountingTable.Dock = accountingWithFields ? DockStyle.Bottom : DockStyle.Top;

                // The minimum size uses the same 600 width and configured height as the control
                // size, so the table does not shrink below its starting size.
                accountingTable.SetMinimumSize(600, completionAccountingTableHeight).SetupJumpIndex(flowCounter++);
                // Added through Childs.Add, not a Create helper, so the caller sets its docking,
                // size and jump index here.
                amountHeadPanel.Childs.Add(accountingTable);
            }
            // The position grid and its fill button go into controlContainer, which is
            // amountHeadPanel unless the ERP branch replaces it with a tab panel.
            if (accountingWithLineItemData)
            {
                LayoutItem controlContainer = amountHeadPanel;

                // The profile sets the grid's minimum height, 350 by default, and both grids built
                // below use it.
                var completionLineItemDataControlHeight =
                  profile.GetCustomSettingValue(ProfileCustomSettingConstants.CompletionLineItemDataControlHeight, 350);


                // With commodities management, an inner tab control holds an ERP data tab and a
                // position data tab, and the normal button and grid move onto the second tab.
                if (canFillPositionsFromCommoditiesManagement)
                {

                    LayoutItem erpTabControl = amountHeadPanel.AddTabControl("erpTabControl");
                    erpTabControl.Dock = DockStyle.Top;

                    LayoutItem erpHeadTabPage = erpTabControl.CreateTabPage("ERP-Daten");

                    LayoutItem erpHeadTabPanel = erpHeadTabPage.CreatePanel(nameof(erpHeadTabPanel), true);

                    // ButtonFillTaxWithERPData
                    // 
                    LayoutItem FillTaxWithERPPositionDataButton = erpHeadTabPanel.CreateShortCutButton(ConstantCommandNames.FillTaxWithERPPositionData, "");
                    // The ERP fill button takes the next counter value before the ERP grid, so
                    // keyboard order runs button, then grid.
                    FillTaxWithERPPositionDataButton.SetupJumpIndex(flowCounter++);
                    FillTaxWithERPPositionDataButton.Anchor = AnchorStyles.None;
                    FillTaxWithERPPositionDataButton.Dock = accountingWithFields ? DockStyle.Bottom : DockStyle.Top;
                    FillTaxWithERPPositionDataButton.AddConfiguration("Image", "arrow_large_up");
                    FillTaxWithERPPositionDataButton.AddConfiguration("ToolTip", "Daten aus Referenzsystem übernehmen");

                    // 
                    // LineItems
                    // 
                    const string dataControlType = "valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                  

                    // The type is given as an assembly-qualified type name string. The grid is
                    // bound to the CommoditiesManagementDelivered data source.
                    LayoutItem lineItemData = new LayoutItem(dataControlType, "LineItems")
                    {
                        Dock = DockStyle.Fill,
                        DataSourceName = "CommoditiesManagementDelivered"
                    };
                    // This overrides the Fill dock from the initializer: Bottom when amount fields
                    // exist, Fill otherwise.
                    lineItemData.Dock = accountingWithFields ? DockStyle.Bottom : DockStyle.Fill;

                    lineItemData.SetMinimumSize(600, completionLineItemDataControlHeight)
                      .SetupJumpIndex(flowCounter++);
                    erpHeadTabPanel.Childs.Add(lineItemData);

                    // The second tab is created only now, so its panel becomes controlContainer
                    // for the button and grid added after this block.
                    LayoutItem lineHeadTabPage = erpTabControl.CreateTabPage("Positionsdaten");

                    LayoutItem lineHeadTabPanel = lineHeadTabPage.CreatePanel(nameof(lineHeadTabPanel), true);
                    controlContainer = lineHeadTabPanel;
                }
                // 
                // ButtonFillTaxWithData
                // 
                LayoutItem FillTaxWithPositionDataButton = controlContainer.CreateShortCutButton(ConstantCommandNames.FillTaxWithPositionData, "");
                // The fill button comes before the grid in jump order, in either container.
                FillTaxWithPositionDataButton.SetupJumpIndex(flowCounter++);
                FillTaxWithPositionDataButton.Anchor = AnchorStyles.None;
                FillTaxWithPositionDataButton.Dock = accountingWithFields ? DockStyle.Bottom : DockStyle.Top;
                FillTaxWithPositionDataButton.AddConfiguration("Image", "arrow_large_up");
                FillTaxWithPositionDataButton.AddConfiguration("ToolTip", "Daten aus Positionsdaten übernehmen");

                // 
                // LineItems
                // 
                const string LineTaxControlType = "valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";


                LayoutItem lineData = new LayoutItem(LineTaxControlType, "LineItems") { Dock = DockStyle.Fill };
                // The data source name comes from GetTableNameForPositions in the base class,
                // using the doctype passed to Create.
                lineData.DataSourceName = GetTableNameForPositions(doctype);
                lineData.Dock = accountingWithFields ? DockStyle.Bottom : DockStyle.Top;

                lineData
                  .SetMinimumSize(600, completionLineItemDataControlHeight)
                  .SetupJumpIndex(flowCounter++);
                // The grid is added last, after the button, to whichever container was chosen
                // above.
                controlContainer.Childs.Add(lineData);
            }
            // Amount controls use the OnlyIfNotCompleted rule, while the other groups here use
            // AlwaysJump.
            AddAllChildsForHighlighting(amountHeadPanel, new OnlyIfNotCompleted());
           
            // The next-tab button takes the final counter value, so it comes after every field
            // created on the addressee page.
            AdressatenTabPage.CreateNextTabButton().SetupJumpIndex(flowCounter++);
            // 
            // Prüfung
            // 
            LayoutItem PruefungTabPage = ContentTabControl.CreateTabPage(  translationService.Translate(TranslationKeys.Pruefung));
            // The check page uses fixed indices, 700 for the text control and 799 for its next-tab
            // button, independent of the running counter.
            PruefungTabPage.CreateNextTabButton().SetupJumpIndex(799);
       
            // 
            // UstG14Control
            // 
            LayoutItem UstG14Control = new LayoutItem(CompletionControlTypeNames.UstG14Control)
            {
                Dock = DockStyle.Fill
            };
            UstG14Control.DataSourceName = "UStG14_Text";
            // The same step appears earlier on the other controls: the control gets its index
            // before it is added to the tab page.
            UstG14Control.SetupJumpIndex(700);
            PruefungTabPage.Childs.Add(UstG14Control);

            // The distribution tab exists only when the machine check is true, and it then holds
            // the workflow fields left out of the addressee panel.
            if (isValrezaPC)
            {
                // 
                // Verteilen
                // 
                LayoutItem VerteilenTabPage = ContentTabControl.CreateTabPage(translationService.Translate( TranslationKeys.Verteilen));

                // 
                // verteilenHeadPanel
                // 
                LayoutItem verteilenHeadPanel = VerteilenTabPage.CreateFlowLayoutPanel(nameof(verteilenHeadPanel), true);
                // Like the addressee panel, the chained assignment sets TabIndex and the local
                // counter to 800. The 17 fields take 800–816, and the next-tab button takes 899.
                int counter = verteilenHeadPanel.TabIndex = 800;
                // Unlike the addressee panel, the step state and comment fields are always created
                // here, with or without a debugger.
                verteilenHeadPanel.CreateInputField("ContactAtReceiver", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("DepartmentAtReceiver", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("IsConfidential", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("ConfidentialityLevel", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowAccessGroup", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep1User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep1User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep1State", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep1Comment", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep2User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2State", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2Comment", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep3User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep3User", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep3State", false).SetupJumpIndex(counter++);
                verteilenHeadPanel.CreateInputField("WorkflowStep3Comment", false).SetupJumpIndex(counter++);
                AddAllChildsForHighlighting(verteilenHeadPanel, new AlwaysJump());
                VerteilenTabPage.CreateNextTabButton().SetupJumpIndex(899);
            }

            // The miscellaneous tab is off by default. It has ten user-defined fields at 900–909
            // and a next-tab button at 950.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false))
            {
                // 
                // Sonstiges
                // 
                LayoutItem SonstigesTabPage = ContentTabControl.CreateTabPage( translationService.Translate( TranslationKeys.Sonstiges));
                SonstigesTabPage.CreateNextTabButton().SetupJumpIndex(950);

                // 
                // sonstigesHeadPanel
                // 
                LayoutItem sonstigesHeadPanel = SonstigesTabPage.CreateFlowLayoutPanel(nameof(sonstigesHeadPanel), true);
                sonstigesHeadPanel.CreateInputField("UserDefined1", false).SetupJumpIndex(900);
                sonstigesHeadPanel.CreateInputField("UserDefined2", false).SetupJumpIndex(901);
                sonstigesHeadPanel.CreateInputField("UserDefined3", false).SetupJumpIndex(902);
                sonstigesHeadPanel.CreateInputField("UserDefined4", false).SetupJumpIndex(903);
                sonstigesHeadPanel.CreateInputField("UserDefined5", false).SetupJumpIndex(904);
                sonstigesHeadPanel.CreateInputField("UserDefined6", false).SetupJumpIndex(905);
                sonstigesHeadPanel.CreateInputField("UserDefined7", false).SetupJumpIndex(906);
                sonstigesHeadPanel.CreateInputField("UserDefined8", false).SetupJumpIndex(907);
                sonstigesHeadPanel.CreateInputField("UserDefined9", false).SetupJumpIndex(908);
                sonstigesHeadPanel.CreateInputField("UserDefined10", false).SetupJumpIndex(909);

                // The miscellaneous container is set to this panel when the tab is shown;
                // otherwise the invoice head panel stays the miscellaneous container.
                configuredLayout.MiscellanenousContainer = sonstigesHeadPanel.Name;
            }
            else
            {
                configuredLayout.MiscellanenousContainer = InvoiceHeadPanel.Name;
            }

            // The local false is the default passed to the profile lookup, so the metadata tab
            // appears only when the profile enables it.
            bool showMetadataTabPage = false;
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMetadataTabControl, showMetadataTabPage))
            {
                // 
                // Metadaten
                // 
                LayoutItem MetadataTabPage = ContentTabControl.CreateTabPage("Metadaten");
                // This next-tab button takes 950, the same index as the miscellaneous tab's
                // button, and the four metadata fields below all take 980.
                MetadataTabPage.CreateNextTabButton().SetupJumpIndex(950);

                // 
                // metadataHeadPanel
                // 
                LayoutItem metadataHeadPanel = MetadataTabPage.CreateFlowLayoutPanel("metadataHeadPanel", true);
                metadataHeadPanel.CreateInputField("Barcode", false).SetupJumpIndex(980);
                metadataHeadPanel.CreateInputField("FileName", false).SetupJumpIndex(980);
                metadataHeadPanel.CreateInputField("OriginalFileName", false).SetupJumpIndex(980);
                metadataHeadPanel.CreateInputField("DocumentInputDate", false).SetupJumpIndex(980);
            }
            // Both properties hold names, not references. nameof gives "ContentTabControl", the
            // same name passed to AddTabControl.
            configuredLayout.LayoutItemToCenterDialogs = nameof(ContentTabControl);
            configuredLayout.ContentControl = nameof(ContentTabControl);

            // The root is attached after the whole tree is built, so every conditional branch
            // above is already in it.
            configuredLayout.Root = RootPanel;

            // The whole tree is registered from the root last, after each group was registered
            // with its own rule above.
            AddAllChildsForHighlighting(RootPanel, new AlwaysJump()); 

            return configuredLayout;
        }

        /// <summary>
        /// Sizes one amount field and shifts it right to make room for field borders. The row
        /// argument is not used. It returns the same item, which fits the fluent calls in Create.
        /// </summary>
        private LayoutItem UpdateAmountLayoutItem(LayoutItem layoutItem, int column, int row)
        {
            // With a border of 16, a field at column index c moves right by 16·c. For example, X =
            // 600 in column index 3 becomes 648, and column index 0 keeps its X.
            const int fieldBorderSize = 16;
            if (column != 0)
            {
                layoutItem.SetLocation(layoutItem.Location.X + fieldBorderSize * column, layoutItem.Location.Y);
            }
            // Every amount field gets a fixed 216×36 size, a FieldSize setting of 95 + 16 = 111,
            // no right panel and jump index 400, so all amount fields share one jump index.
            layoutItem.SetControlSize(new ControlSize(width: 200 + fieldBorderSize, false, height: 36))
              .AddConfiguration("FieldSize", 95 + fieldBorderSize)
              .AddConfiguration("ShowRightPanel", false)
              .SetupJumpIndex(400);
            return layoutItem;
        }
    }
}
