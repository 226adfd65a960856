/*
 * Builds the preconfigured WinForms completion layout for delivery notes. Create assembles a tree
 * of LayoutItem panels, tabs and input fields under a root panel and returns it in a
 * ConfiguredLayoutContainer. Profile custom settings decide which optional parts appear: the zoom
 * viewer, receiver control, workflow tab, miscellaneous tab and metadata tab. One integer counter,
 * threaded through Create and its two private helpers by ref, hands out jump indexes in creation
 * order, so reordering the calls changes the keyboard jump sequence. Each group of fields is then
 * registered for highlighting with a jump rule, AlwaysJump or OnlyIfNotCompleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation.Service;
using valreza.Translation;
using valreza.CaptureThis.Common.Profiles;


namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Supplies only the Create override; the two private helpers are called from Create and share
    /// its running jump counter.
    /// </summary>
    public class DeliveryNoteLayoutFactory : WinFormLayoutFactoryBase
    {
        #region Methods

        /// <summary>
        /// Returns a new container each call; nothing is cached on the factory, and the doctype
        /// argument is not read in this body.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile, Doctype doctype)
        {
            // Running jump index shared by all tabs; it starts at 1, so the doctype field gets 1
            // and the sub-doctype field gets 2.
            var index = 1;
            var container = new ConfiguredLayoutContainer(null);
            // Stamps the container with the creation time and machine name, since this layout is
            // generated in code rather than edited by a user.
            container.LastChangedOn = DateTime.Now;
            container.CreatedBy = EnvironmentTools.MachineName;

            var rootPanel = new LayoutItem("Panel", "RootPanel");
            rootPanel.Dock = DockStyle.Fill;
            // The zoom viewer defaults to shown; it is omitted only when the profile setting is
            // explicitly false.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowZoomViewer, true))
            {
                // Docks a 255-high viewer at the top; the tab control's location below uses the
                // same 255 as its y offset.
                rootPanel.AddViewer(DockStyle.Top, 255);
            }

            var headPanel = rootPanel.CreateFlowLayoutPanel("HeadPanel");
            headPanel.ControlSize = new ControlSize(300, 40);
            headPanel.Dock = DockStyle.Top;
            headPanel.CreateDoctypeField().SetupJumpIndex(index++);
            var subDoctypeCtrl = headPanel.CreateInputField("SubDoctype");
            subDoctypeCtrl.SetupJumpIndex(index++);
            var contentTabControl = rootPanel.AddTabControl("ContentTabControl");
            contentTabControl.Location = new System.Drawing.Point(3, 255);
            contentTabControl.ControlSize = new ControlSize(100, true, 500, false);
            contentTabControl.Dock = DockStyle.Fill;
            // The translation service is resolved from the Ninject kernel, so Create needs the
            // kernel set up before it runs.
            var translationService = Kernel.Instance.Get<ITranslationService>();
            //Workflow Tabpages
            var adressatenTab = contentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Adressaten, "Adressaten"));
            // Chooses where the workflow fields go. When true they get their own tab further down;
            // when false they are placed on the addressee panel instead. Without a profile value,
            // the default comes from a machine check in DebugTools.
            var showBcList = profile.GetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_SHOW_APPROVALWORKFLOW_TAB, DebugTools.IsCurrentPc(DebugTools.CompanyPc.Jalretor));

            // Both helpers advance index through ref. Traced with index 3 here: the six
            // organization fields take 3 to 8, PersonalAccount takes 9, and index is 10
            // afterwards.
            CreateAddresseeCompanyOrganizationvalreZas(adressatenTab, ref index, "Addressees", profile);
            CreatePersonalAccount(adressatenTab, ref index, "Addressees");

            // The receiver control is hidden unless the profile turns it on.
            var receiverControlVisible = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowReceiverControl, false);
            if (receiverControlVisible)
            {
                var receiver = adressatenTab.CreateReceiverField("DebitorNumber").SetupJumpIndex(index++);
                // Minimum and maximum are both set to the control size, pinning the receiver at
                // 650 by 180.
                receiver.SetControlSize(new ControlSize(650, 180));
                receiver.SetMinimumSize(receiver.ControlSize);
                receiver.SetMaximumSize(receiver.ControlSize);
                receiver.Dock = DockStyle.Top;
                AddAllChildsForHighlighting(receiver, new AlwaysJump());
            }

            var panel = adressatenTab.CreateFlowLayoutPanel("AdressatenPanel");
            // The panel takes one value from index. Its fields are then numbered by a local copy
            // that starts at the panel's own TabIndex, so the outer index advances only once for
            // the whole panel. With index 10, the panel gets 10, index becomes 11, and
            // SenderOfGoods through ReceiverGLN get 10 to 13.
            panel.TabIndex = index++;
            var panelIndex = panel.TabIndex;
            panel.CreateInputField("SenderOfGoods").SetupJumpIndex(panelIndex++);
            panel.CreateInputField("SenderGLN").SetupJumpIndex(panelIndex++);
            panel.CreateInputField("ReceiverOfGoods").SetupJumpIndex(panelIndex++);
            panel.CreateInputField("ReceiverGLN").SetupJumpIndex(panelIndex++);

            // The workflow fields appear here only when the separate workflow tab is off. This
            // keeps each field in a single place.
            if (!showBcList)
            {
                panel.CreateInputField("ContactAtReceiver").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("DepartmentAtReceiver").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("IsConfidential").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("ConfidentialityLevel").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("WorkflowAccessGroup").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("WorkflowStep1User").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("JalretorWorkflowStep1User").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("JalretorWorkflowStep2User").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("WorkflowStep2User").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("WorkflowStep3User").SetupJumpIndex(panelIndex++);
                panel.CreateInputField("JalretorWorkflowStep3User").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("WorkflowStep4User").SetupJumpIndex(panelIndex++);

                panel.CreateInputField("WorkflowStep5User").SetupJumpIndex(panelIndex++);
            }

            // Registers every child of the addressee panel, including the conditional workflow
            // fields, for highlighting with the AlwaysJump rule.
            AddAllChildsForHighlighting(panel, new AlwaysJump());

            // Each tab ends with a next-tab button that takes the next value from the shared
            // counter.
            adressatenTab.CreateNextTabButton().SetupJumpIndex(index++);

            var deliveryNoteTab = contentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Kopfdaten, "Kopfdaten"));

            var deliveryNoteHeadPanel = deliveryNoteTab.CreateFlowLayoutPanel("DeliveryNoteHeadPanel");
            // Same pattern as the addressee panel: the panel takes one index value, and its fields
            // count up from it with a local counter.
            deliveryNoteHeadPanel.TabIndex = index++;
            var deliveryNoteIndex = deliveryNoteHeadPanel.TabIndex;

            deliveryNoteHeadPanel.CreateInputField("DeliveryNoteNumber").SetupJumpIndex(deliveryNoteIndex++);
            deliveryNoteHeadPanel.CreateInputField("ServiceDate").SetupJumpIndex(deliveryNoteIndex++);

            //Hier Rein, damit Sie vor Order No und Job number ist
            deliveryNoteHeadPanel.CreateInputField("InvoiceNumber2").SetupJumpIndex(index++);

            deliveryNoteHeadPanel.CreateInputField("OrderNo").SetupJumpIndex(deliveryNoteIndex++);
            deliveryNoteHeadPanel.CreateInputField("JobNumber").SetupJumpIndex(deliveryNoteIndex++);


            deliveryNoteHeadPanel.CreateInputField("AccountingPeriod").SetupJumpIndex(deliveryNoteIndex++);
            deliveryNoteHeadPanel.CreateInputField("DocumentContext").SetupJumpIndex(deliveryNoteIndex++);
            deliveryNoteHeadPanel.CreateInputField("CheckStatus").SetupJumpIndex(deliveryNoteIndex++);

            // This value holds while the miscellaneous tab is off; the branch further down
            // replaces it with the miscellaneous panel when the tab is shown.
            container.MiscellanenousContainer = deliveryNoteHeadPanel.Name;

            AddAllChildsForHighlighting(deliveryNoteHeadPanel, new AlwaysJump());
            deliveryNoteTab.CreateNextTabButton().SetupJumpIndex(index++);

            var amountTab = contentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Positionsdaten, "Positionsdaten"));
            amountTab.CreateNextTabButton().SetupJumpIndex(index++);

            // Fields on this panel get no jump index of their own. They are only registered for
            // highlighting further down, with the OnlyIfNotCompleted rule.
            var amountHeadPanel = amountTab.CreateFlowLayoutPanel("amountHeadPanel");

            amountHeadPanel.Dock = DockStyle.Top;
            amountHeadPanel.ControlSize.IsHeigthInPercent = false;
            // This fixed height of 200 is temporary. Once the fields are added, it is replaced by
            // a height derived from the child count.
            amountHeadPanel.ControlSize.Height = 200;
            amountHeadPanel.CreateInputField("NetTotal");
            amountHeadPanel.CreateInputField("NetTotalWeight");
            amountHeadPanel.CreateInputField("GrossTotalWeight");
            // Sets the height to 18 pixels per child, using integer division. If each
            // CreateInputField adds one child, three fields give 3 * 36 / 2 = 54.
            amountHeadPanel.ControlSize.Height = amountHeadPanel.Childs.Count * 36 / 2;

            // The first LayoutItem argument names the control type. Here it is an
            // assembly-qualified type name for the line-item grid, so that assembly must be
            // loadable when the layout is built into controls.
            var lineItemList = new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "LineItems")
            {
                Dock = DockStyle.Fill,
                DataSourceName = "Delivery note Line Items"
            };
            // Fill docking with a 600 by 350 minimum keeps the grid usable on a small tab.
            lineItemList.SetMinimumSize(600, 350);

            lineItemList.SetupJumpIndex(index++);

            // The grid is added straight to the tab's Childs, so it is a sibling of the amount
            // panel rather than inside it.
            amountTab.Childs.Add(lineItemList);

            // Only the amount panel is registered with OnlyIfNotCompleted, so its totals take part
            // in jumping only while they are not completed. The grid has its own jump index.
            AddAllChildsForHighlighting(amountHeadPanel, new OnlyIfNotCompleted());

            //Workflow Tabpages
            if (showBcList)
            {
                // Here Translate is called with the key alone, unlike the other tab captions,
                // which pass a second text argument.
                var verteilenTab = contentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Verteilen));

                var verteilenHeadPanel = verteilenTab.CreateFlowLayoutPanel("verteilenHeadPanel");
                // Unlike the earlier panels, these fields use the shared counter directly. That
                // lengthens the jump sequence for any tabs added later.
                verteilenHeadPanel.TabIndex = index++;

                verteilenHeadPanel.CreateInputField("ContactAtReceiver").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("DepartmentAtReceiver").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("IsConfidential").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("ConfidentialityLevel").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("WorkflowAccessGroup").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("WorkflowStep1User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep1User").SetupJumpIndex(index++);
                // The state and comment fields for each step exist only on this tab, not in the
                // panel variant on the addressee tab.
                verteilenHeadPanel.CreateInputField("WorkflowStep1State").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep1Comment").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep2User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2State").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep2Comment").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("WorkflowStep3User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("JalretorWorkflowStep3User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep3State").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep3Comment").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("WorkflowStep4User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep4State").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep4Comment").SetupJumpIndex(index++);

                verteilenHeadPanel.CreateInputField("WorkflowStep5User").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep5State").SetupJumpIndex(index++);
                verteilenHeadPanel.CreateInputField("WorkflowStep5Comment").SetupJumpIndex(index++);

                // Kept last among the fields, so it is the final jump target before the tab's next
                // button.
                verteilenHeadPanel.CreateInputField("StartApprovalWorkflow").SetupJumpIndex(index++);

                AddAllChildsForHighlighting(verteilenHeadPanel, new AlwaysJump());
                verteilenTab.CreateNextTabButton().SetupJumpIndex(index++);
            }

            // The miscellaneous tab is off unless the profile enables it. Either way, this if/else
            // reassigns MiscellanenousContainer to the panel that holds the extra fields.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false))
            {
                var miscTab = contentTabControl.CreateTabPage(translationService.Translate(TranslationKeys.Sonstiges, "Sonstiges"));
                // On this tab and the metadata tab, the next button is created before the fields,
                // so it takes the lower jump index.
                miscTab.CreateNextTabButton().SetupJumpIndex(index++);

                var sonstigesheadPanel = miscTab.CreateFlowLayoutPanel("sonstigesHeadPanel");
                sonstigesheadPanel.CreateInputField("UserDefined1").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined2").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined3").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined4").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined5").SetupJumpIndex(index++);

                sonstigesheadPanel.CreateInputField("UserDefined6").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined7").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined8").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined9").SetupJumpIndex(index++);
                sonstigesheadPanel.CreateInputField("UserDefined10").SetupJumpIndex(index++);

                // Stores the panel's Name string rather than the item itself, so the name must
                // stay unique in the tree.
                container.MiscellanenousContainer = sonstigesheadPanel.Name;
            }
            else
            {
                // Without the tab, the head panel stays the miscellaneous container.
                container.MiscellanenousContainer = deliveryNoteHeadPanel.Name;
            }

            // This local only supplies the false default for the metadata setting.
            var showMetaData = false;
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMetadataTabControl, showMetaData))
            {
                // The caption is a literal string and does not go through the translation service.
                var metaTab = contentTabControl.CreateTabPage("Metadaten");
                metaTab.CreateNextTabButton().SetupJumpIndex(index++);

                var metaHeadPanel = metaTab.CreateFlowLayoutPanel("metadataHeadPanel");
                metaHeadPanel.CreateInputField("Barcode").SetupJumpIndex(index++);
                metaHeadPanel.CreateInputField("FileName").SetupJumpIndex(index++);
                metaHeadPanel.CreateInputField("OriginalFileName").SetupJumpIndex(index++);
                metaHeadPanel.CreateInputField("DocumentInputDate").SetupJumpIndex(index++);
            }

            // Both settings refer to the tab control by name, so they must match the name passed
            // to AddTabControl above.
            container.LayoutItemToCenterDialogs = "ContentTabControl";
            container.ContentControl = "ContentTabControl";

            container.Root = rootPanel;
            // The root pass runs last, after every earlier call, so it covers the whole finished
            // tree, including items already registered individually.
            AddAllChildsForHighlighting(rootPanel, new AlwaysJump());
            return container;
        }

        /// <summary>
        /// Creates six organization input fields on the given tab. Display order and jump order are
        /// set separately by two profile settings, and all fields are tagged with the same control
        /// group.
        /// </summary>
        private void CreateAddresseeCompanyOrganizationvalreZas(LayoutItem currentTab, ref int currentTabIndex, string controlGroupName, Profile profile)
        {
            var controls = new List<string> {"CompanyOrganizationvalreZa2",
                                             "CompanyOrganizationvalreZa3",
                                             "CompanyOrganizationvalreZa4",
                                             "CompanyOrganizationvalreZa5",
                                             "CompanyOrganizationvalreZa6",
                                             "CompanyOrganizationvalreZa7"
            };

            // Ascending is the default; the list is reversed only when the setting is explicitly
            // false.
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Show_SortAscending, true))
            {
                controls.Reverse();
            }

            // Takes one consecutive index per control from the caller's counter before any field
            // is created. The caller's counter therefore always advances by six, whatever the sort
            // settings.
            var jumpIndexes = new List<int>(controls.Count);
            for (int i = 0; i < controls.Count; i++)
            {
                jumpIndexes.Add(currentTabIndex++);
            }

            // Reversing only the index list lets jumping run against the display order. With
            // indexes 3 to 8 and jumping descending, the first displayed field gets 8 and the last
            // gets 3.
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Jump_SortAscending, true))
            {
                jumpIndexes.Reverse();

            }

            for (int i = 0; i < controls.Count; i++)
            {
                var control = controls[i];
                var jumpIndex = jumpIndexes[i];
                // Pairs the i-th field in display order with the i-th index in jump order. It is
                // tagged with the caller's group name, which is shared with PersonalAccount.
                var layoutItem = currentTab.CreateInputFieldWithAddressExtension(control).SetupJumpIndex(jumpIndex).AddConfiguration("ControlGroup", controlGroupName);
                layoutItem.Dock = DockStyle.Top;
                AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
            }
        }

        /// <summary>
        /// Adds one address field that takes the next value from the caller's counter and joins the
        /// same control group as the organization fields.
        /// </summary>
        private void CreatePersonalAccount(LayoutItem currentTab, ref int currentTabIndex, string controlGroupName)
        {
            var layoutItem = currentTab.CreateInputFieldWithAddressExtension("PersonalAccount")
                                       .SetupJumpIndex(currentTabIndex++)
                                       .AddConfiguration("ControlGroup", controlGroupName);
            layoutItem.Dock = DockStyle.Top;
            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        #endregion
    }
}
