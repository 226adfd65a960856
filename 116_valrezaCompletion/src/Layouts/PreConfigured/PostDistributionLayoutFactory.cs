/*
 * Builds the whole preconfigured completion layout for a profile as a tree of LayoutItem nodes
 * under one root panel. The tree holds a viewer, a head panel with doctype, sub-doctype,
 * transaction type and sender fields, and a tab control with an addressee tab, a header-data tab
 * and, if a profile setting allows it, a metadata tab. Every field takes its jump index from a
 * running counter that is reset to a fixed base for each section: 1 for the head, 210 for the
 * addressees and 300 for the header data. This keeps each section in its own number range. Three
 * profile custom settings decide the order of the organization-level fields and whether the
 * metadata tab exists. The finished tree is wrapped in a ConfiguredLayoutContainer, which names
 * the tab control as its content control.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System.Collections.Generic;
using System.Windows.Forms;
using static valreza.Completion.Layouts.Configured.LayoutItemExtension;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Create is its only member, so all working state lives in local variables of a single call.
    /// </summary>
    public class PostDistributionLayoutFactory : WinFormLayoutFactoryBase
    {

        /// <summary>
        /// Each call builds a new container and a new item tree. The profile is read only for three
        /// custom settings: two on the ordering of the organization levels and one on the metadata
        /// tab.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile, Doctype doctype)
        {
            // Head-section counter: the doctype field gets 1, sub-doctype 2, transaction type 3
            // and the sender field 4.
            var jumpIndex = 1;
            // The container is constructed with default(ILayoutFactory), which is a null
            // reference.
            var configuredLayout = new ConfiguredLayoutContainer(default(ILayoutFactory));
            // The container is stamped with the local creation time and, on the next line, with
            // the machine name as its creator.
            configuredLayout.LastChangedOn = System.DateTime.Now;
            configuredLayout.CreatedBy = EnvironmentTools.MachineName;
            // Resolved from the Ninject kernel on every call; it is used only to translate the
            // receiver label text further down.
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // Every other item hangs below this root, which is assigned to configuredLayout.Root
            // just before the return.
            var root = new LayoutItem("Panel", "RootPanel");
            root.Dock = DockStyle.Fill;

            // ViewerPanel
            root.AddViewer(DockStyle.Top, 264);

            // HeadPanel
            var headPanel = root.CreateFlowLayoutPanel("HeadPanel", true);
            // Head panel items get a default size of 300x40 and the panel docks at the top, as the
            // viewer added before it does.
            headPanel.ControlSize = new ControlSize(300, 40);
            headPanel.Dock = DockStyle.Top;
            headPanel.CreateDoctypeField(true).SetupJumpIndex(jumpIndex++);
            var subDoctypeField = headPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.SubInformation.SubDoctype), jumpIndex: -1);
            subDoctypeField.SetupJumpIndex(jumpIndex++);
            var transactionType1 = headPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.SubInformation.TransactionType));
            transactionType1.SetupJumpIndex(jumpIndex++);
            var senderField = headPanel.CreateSenderField(false, "SupplierRefId", false).SetMinimumSize(650, 250).SetupJumpIndex(jumpIndex++);
            // The ControlSize repeats the 650x250 minimum that was set on the line above.
            senderField.ControlSize = new ControlSize(650, false, 250, false);
            senderField.Dock = DockStyle.Top;
            AddAllChildsForHighlighting(senderField, new AlwaysJump());

            //ContentTabControl
            var contentTabControl = root.AddTabControl("ContentTabControl");
            contentTabControl.Location = new System.Drawing.Point(3, 500);
            contentTabControl.ControlSize = new ControlSize(800, false, 500, false);
            contentTabControl.Dock = DockStyle.Fill;
            // The counter is reset, not continued: the value the head section reached (5) is
            // discarded, and the addressee tab starts from the base of 200.
            jumpIndex = 200;
            // Addressee fields count from 210: receiverRegion TabIndex 210, text block 211, level
            // panel 212, the five levels 213-217, panel1 TabIndex 218, then ReceiverName 219
            // through ReceiverSurname 229. The distribution fields on the same panel continue
            // after them, starting at 230.
            var adressatenFieldIndex = jumpIndex + 10;
            // The tab page is given the key's name string from nameof, not a translated text.
            var tabPageAddressRecognition = contentTabControl.CreateTabPage(nameof(Translation.TranslationKeys.Adressaten));
            // The addressee tab's next-tab button is fixed at 199, just below the 200 base and
            // below every addressee field, which starts at 210.
            tabPageAddressRecognition.CreateNextTabButton().SetupJumpIndex(199);

            var receiverLabelPanel = tabPageAddressRecognition.CreateFlowLayoutPanel("ReceiverLabelPanel", true);
            receiverLabelPanel.AutoScroll = false;
            receiverLabelPanel.TabIndex = -1;
            receiverLabelPanel.Dock = DockStyle.Top;
            // Both the key and its text are passed; the text is translated once, when the layout
            // is built, and is not translated again later.
            var adressLabel = receiverLabelPanel.CreateLabel(TranslationKeys.Empfänger, translationService.Translate(TranslationKeys.Empfänger));
            var panel1 = tabPageAddressRecognition.CreateFlowLayoutPanel("adressatenPanel", false);
            panel1.SetLocation(6, 6);
            panel1.SetMaximumSize(1000, 800).SetMinimumSize(500, 200);
            panel1.ControlSize = new ControlSize(700, 500, false);
            panel1.Dock = DockStyle.Fill;
            // This minimum of 380x96 matches the ControlSize given to the text block inside the
            // region panel.
            var receiverRegionPanelMinimumSize = new ControlSize(380, 96);
            var receiverRegion = panel1.CreateFlowLayoutPanel("receiverRegionPanel", true);
            receiverRegion.SetMinimumSize(receiverRegionPanelMinimumSize);
            receiverRegion.TabIndex = adressatenFieldIndex++;
            receiverRegion.Dock = DockStyle.Top;
            receiverRegion.AutoScroll = false;
            receiverRegion.CreateMultiTextblockControl("ReceiverRegion", false).SetupJumpIndex(adressatenFieldIndex++).SetControlSize(new ControlSize(380, 96));
            AddAllChildsForHighlighting(receiverRegion);

            var receiverCompanySubLevelsPanelMinimumSize = new ControlSize(700, 120);
            var receiverCompanySubLevelsPanel = panel1.CreateFlowLayoutPanel("companyOrgalevelPanel", true);
            receiverCompanySubLevelsPanel.SetMinimumSize(receiverCompanySubLevelsPanelMinimumSize);
            receiverCompanySubLevelsPanel.TabIndex = adressatenFieldIndex++;
            receiverCompanySubLevelsPanel.Dock = DockStyle.Top;
            receiverCompanySubLevelsPanel.AutoScroll = false;
            // The five organization-level field names, listed in ascending order; the profile
            // setting below may reverse the display order.
            var orderedCompanyOrganizationLevelFields = new List<string>()
            {
                nameof(Learning.Data.Entities.EntryAddressInformation.CompanyOrganizationvalreZa3),
                nameof(Learning.Data.Entities.EntryAddressInformation.CompanyOrganizationvalreZa4),
                nameof(Learning.Data.Entities.EntryAddressInformation.CompanyOrganizationvalreZa5),
                nameof(Learning.Data.Entities.EntryAddressInformation.CompanyOrganizationvalreZa6),
                nameof(Learning.Data.Entities.EntryAddressInformation.CompanyOrganizationvalreZa7)
            };
            // If the profile setting reads false (true is passed as the default), the list is
            // reversed, so CompanyOrganizationvalreZa7 is created first and
            // CompanyOrganizationvalreZa3 last.
            if (!profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Show_SortAscending, true))
            {
                orderedCompanyOrganizationLevelFields.Reverse();
            }
            // The five indices are drawn from the counter in list order and are always 213 to 217,
            // whatever the display order is. The jump setting below only permutes them.
            var companyOrganizationLevelJumpIndex = new List<int>()
            {
                adressatenFieldIndex++,
                adressatenFieldIndex++,
                adressatenFieldIndex++,
                adressatenFieldIndex++,
                adressatenFieldIndex++
            };
            // Display order and jump order are decided separately. Example: display ascending with
            // jump descending gives CompanyOrganizationvalreZa3 index 217 and
            // CompanyOrganizationvalreZa7 index 213. Reversing both gives
            // CompanyOrganizationvalreZa7 217 and CompanyOrganizationvalreZa3 213, which are the
            // same pairs as with both ascending; only the creation order changes.
            if (!profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Jump_SortAscending, true))
            {
                companyOrganizationLevelJumpIndex.Reverse();
            }
            // Position i in both lists forms a pair, so both lists must keep exactly five entries;
            // a shorter list throws ArgumentOutOfRangeException at these lines.
            receiverCompanySubLevelsPanel.CreateInputField(orderedCompanyOrganizationLevelFields[0]).SetupJumpIndex(companyOrganizationLevelJumpIndex[0]);
            receiverCompanySubLevelsPanel.CreateInputField(orderedCompanyOrganizationLevelFields[1]).SetupJumpIndex(companyOrganizationLevelJumpIndex[1]);
            receiverCompanySubLevelsPanel.CreateInputField(orderedCompanyOrganizationLevelFields[2]).SetupJumpIndex(companyOrganizationLevelJumpIndex[2]);
            receiverCompanySubLevelsPanel.CreateInputField(orderedCompanyOrganizationLevelFields[3]).SetupJumpIndex(companyOrganizationLevelJumpIndex[3]);
            receiverCompanySubLevelsPanel.CreateInputField(orderedCompanyOrganizationLevelFields[4]).SetupJumpIndex(companyOrganizationLevelJumpIndex[4]);

            AddAllChildsForHighlighting(receiverCompanySubLevelsPanel);

            // panel1 gets its TabIndex only here, after the two sub-panels have taken their
            // numbers, which is what gives it 218. Moving this line would shift every addressee
            // and distribution index that follows.
            panel1.AutoScroll = false;
            panel1.TabIndex = adressatenFieldIndex++;
            panel1.Dock = DockStyle.Top;
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverName)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverCompany)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverStreet)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverZip)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverCity)).SetupJumpIndex(adressatenFieldIndex++);
            // ReceiverCountry is written as a string literal instead of nameof, so the compiler
            // will not catch a rename of the entity property at this line.
            panel1.CreateInputField("ReceiverCountry").SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverDepartment)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverSalutation)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverTitle)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverFirstName)).SetupJumpIndex(adressatenFieldIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.EntryAddressInformation.ReceiverSurname)).SetupJumpIndex(adressatenFieldIndex++);
            // panel1's children are registered here with no jump argument, before the distribution
            // fields below have been added.
            AddAllChildsForHighlighting(panel1);

            // From here on the fields use jumpIndex, continued from adressatenFieldIndex.
            // AreaCode gets 230, ActivityNumber 236, SenderOfGoods 237, and the Jalretor step
            // fields 249-251.
            jumpIndex = adressatenFieldIndex;
            // These are the same 23 distribution fields that
            // PostDistributionFieldsPartialLayoutFactory adds, in a different order: the
            // accounting fields first, then the parties and project, then the workflow fields.
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.AreaCode), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ObjectNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.AccountingArea), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.RentalUnit), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Tenant), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Owner), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ActivityNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.SenderOfGoods), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.SenderGLN), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReceiverOfGoods), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReceiverGLN), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Project), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReferencePerson), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ContactAtReceiver), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.DepartmentAtReceiver), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowAccessGroup), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep1User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep2User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep3User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep1User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep2User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel1.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep3User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            // panel1 is registered a second time, now with AlwaysJump and now including the
            // distribution fields.
            AddAllChildsForHighlighting(panel1, new AlwaysJump());

            // Kopfdaten
            jumpIndex = 300;
            // Tab pages appear in the order they are created: addressees, header data, then the
            // optional metadata tab.
            var kopfdatenTabPage = contentTabControl.CreateTabPage(nameof(Translation.TranslationKeys.Kopfdaten));
            // The header tab's next-tab button is fixed at 399, above every header field. Adding
            // more than 57 fields below would make the counter reach it.
            kopfdatenTabPage.CreateNextTabButton().SetupJumpIndex(399);
            var panel2 = kopfdatenTabPage.CreateFlowLayoutPanel("DocumentHeadPanel", false);
            panel2.SetLocation(6, 6);
            panel2.SetMaximumSize(1000, 800).SetMinimumSize(500, 200);
            panel2.ControlSize = new ControlSize(700, 500, false);
            panel2.Dock = DockStyle.Fill;
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.InternalInvoiceNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.InvoiceNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.InvoiceDate), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.InternalDocumentNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.DocumentNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.DocumentDate), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.Comment), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.JobNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.MainJobNumber1), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.MainJobNumber2), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.MainJobNumber3), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.ImportBatchNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.PageNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.DelivererNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.OrderNo), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.JobNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined1), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined2), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined3), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined4), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined5), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined6), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined7), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined8), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined9), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined10), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined11), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined12), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined13), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined14), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined15), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined16), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined17), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined18), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined19), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined20), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined21), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined22), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined23), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined24), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.AdditionalInformation.UserDefined25), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            // Gross closes the header block with index 341, which leaves the counter at 342.
            panel2.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.Gross), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            AddAllChildsForHighlighting(panel2, new AlwaysJump());

            // Passed as the default for the metadata setting, so the tab is created only when the
            // profile explicitly sets it to true.
            var showMetadataTab = false;
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_ShowMetadataTabControl, showMetadataTab))
            {
                var metadataTabAddressPages = contentTabControl.CreateTabPage(nameof(Translation.TranslationKeys.Metadaten));
                // The metadata tab's button gets 950, and all four metadata fields below are given
                // the same jump index, 980.
                metadataTabAddressPages.CreateNextTabButton().SetupJumpIndex(950);
                var metadataPanel = metadataTabAddressPages.CreateFlowLayoutPanel("metadataHeadPanel", true);
                metadataPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.Barcode), jumpIndex: -1).SetupJumpIndex(980);
                metadataPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.FileName), jumpIndex: -1).SetupJumpIndex(980);
                metadataPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.OriginalFileName), jumpIndex: -1).SetupJumpIndex(980);
                metadataPanel.CreateInputField(nameof(Learning.Data.Entities.Processing.Processing.DocumentInputDate), jumpIndex: -1).SetupJumpIndex(980);
            }

            // Both properties refer to the tab control by the name passed to AddTabControl above,
            // so renaming it there also has to be done here.
            configuredLayout.LayoutItemToCenterDialogs = "ContentTabControl";
            configuredLayout.ContentControl = "ContentTabControl";
            configuredLayout.Root = root;
            // The whole tree is registered with AlwaysJump only after every item, including the
            // optional metadata tab, has been added.
            AddAllChildsForHighlighting(root, new AlwaysJump());
            return configuredLayout;

        }
    }
}
