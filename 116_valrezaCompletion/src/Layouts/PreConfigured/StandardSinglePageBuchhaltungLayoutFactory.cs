/*
 * Builds the single-page accounting completion layout for a given profile and doctype as a tree of
 * LayoutItem nodes, wrapped in a ConfiguredLayoutContainer. Create reads profile custom settings
 * and the profile's relevant fields, then appends a fixed sequence of sections to a scrolling main
 * panel that sits below an optional zoom viewer. Each section returns early when its setting is
 * off or its key fields are absent. One jump counter is passed by ref through every section method
 * and hands out rising indices to headers, panels and fields, so the order of calls is the
 * keyboard jump order. Items are tagged with a control-group name through AddConfiguration, and
 * subtrees are registered for highlighting before Finalize points the container at the root.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.Layouts.Configured;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using Ninject;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// Standard-Layout für Buchhaltung
    /// </summary>
    public class StandardSinglePageBuchhaltungLayoutFactory : WinFormLayoutFactoryBase
    {
        /// <summary>
        /// Configuration key under which every tagged item stores its control-group name; the
        /// constants below are the values stored under it. Each value string equals its constant's
        /// name. Items that carry the same value are grouped together, so changing one of these
        /// strings changes the group key of every item tagged with it.
        /// </summary>
        private const string ControlGroupIdentifierName = LayoutConfigurationConstants.ControlGroup;
        private const string ControlGroupNameClassificationSection = "ControlGroupNameClassificationSection";
        private const string ControlGroupNameAccountsSection = "ControlGroupNameAccountsSection";
        private const string ControlGroupNameSender = "ControlGroupNameSender";
        private const string ControlGroupNameReceiver = "ControlGroupNameReceiver";
        private const string ControlGroupNameDistributionWorkflow = "ControlGroupNameDistributionWorkflow";
        private const string ControlGroupNameHeadData = "ControlGroupNameHeadData";
        private const string ControlGroupNameAmounts = "ControlGroupNameAmounts";
        /// <summary>
        /// Used by both the ERP data header and the line item data header in
        /// AddToSectionLineItemDataControl, so the two headers carry the same group value.
        /// </summary>
        private const string ControlGroupNameErpData = "ControlGroupNameErpData";
        private const string ControlGroupNameMiscellanenous = "ControlGroupNameMiscellanenous";
        private const string ControlGroupNameMetadata = "ControlGroupNameMetadata";
        /// <summary>
        /// Shared by the goods-addresses header and the two single-field panels for SenderOfGoods
        /// and ReceiverOfGoods, while the detail blocks below them use the sender-of-goods and
        /// receiver-of-goods groups.
        /// </summary>
        private const string ControlGroupNameGoodsAddresses = "ControlGroupNameGoodsAddresses";
        private const string ControlGroupNameInvoiceAddresses = "ControlGroupNameInvoiceAddresses";
        private const string ControlGroupNameSenderOfGoods = "ControlGroupNameSenderOfGoods";
        private const string ControlGroupNameReceiverOfGoods = "ControlGroupNameReceiverOfGoods";
        /// <summary>
        /// Group value for the receiver-of-invoice sub-header, region and address fields; the
        /// single ReceiverOfInvoice field is tagged with ControlGroupNameInvoiceAddresses instead.
        /// </summary>
        private const string ReceiverOfInvoiceControlGroup = "ReceiverOfInvoiceControlGroup";

        /// <summary>
        /// Group value shared by the payment-condition group box and all ten payment-condition
        /// fields, whichever of the two placements AddToSectionPaymentconditions picks.
        /// </summary>
        private const string ControlGroupNamePaymentConditionGrpBox =
            "ControlGroupNamePaymentConditionGrpBox";

        /// <summary>
        /// Builds a fresh container and tree on each call; nothing is kept in fields between calls,
        /// so two calls for the same profile give independent trees. The doctype is read only by
        /// the amounts section, where it selects the data source of the line item grid.
        /// </summary>
        public override ConfiguredLayoutContainer Create(Profile profile, Doctype doctype)
        {
            // Resolves the profile service from the kernel exposed by Kernel.Instance on every
            // call, rather than taking it through the constructor. The list it returns decides
            // below whether the sender, receiver, goods and invoice sections appear at all.
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // Sections test this list only with Any, so an empty list hides those four sections
            // completely; every other section ignores the list and is driven by profile settings
            // alone.
            var relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);


            // Stamped with the current local time and the machine name. Root, ContentControl and
            // the dialog-centering item are filled later by Finalize, and MiscellanenousContainer
            // by the miscellaneous section.
            var configuredLayoutContainer = new ConfiguredLayoutContainer(null)
            {
                LastChangedOn = DateTime.Now,
                CreatedBy = valreza.AF.Common.Tools.EnvironmentTools.MachineName
            };

            // Shared jump counter, starting at 1. Each SetupJumpIndex(currentJumpIndex++) takes
            // the current value and then bumps it, so numbers rise in call order across all
            // sections. With headers on, the classification header gets 1, its panel 2, the
            // doctype field 3, SubDoctype 4, TransactionType 5, and the accounts header 6.
            var currentJumpIndex = 1;

            #region Headers für Kategorien

            // Defaults to true when the profile has no value. When false, no section header is
            // created. Because headers also consume jump indices, every later index shifts down;
            // in the trace above the classification panel would then get 1 and the doctype field
            // 2.
            var useCategoryHeader = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_USE_CATEGORY_HEADER, true);

            #endregion

            #region Page: First Page

            // Root of the tree. It does not scroll itself; it holds the optional zoom viewer and
            // the scrolling main panel, so the viewer stays outside the scrolled area.
            var basePanel = new LayoutItem(nameof(Panel), "basePanel")
            {
                Dock = DockStyle.Fill,
                AutoScroll = false
            };

            // Called before mainPanel is created, so the viewer becomes the root's first child,
            // docked to the top. It takes no jump index.
            AddZoomViewer(basePanel, profile);

            // Every section is appended to this panel. AutoScroll true lets the long form scroll
            // while the root and its viewer stay fixed.
            var mainPanel = basePanel.CreatePanel("mainPanel");
            mainPanel.AutoScroll = true;

            // The order of these calls is both the visual order and the jump order, because each
            // method appends children to mainPanel and draws from the same counter. Reordering the
            // calls renumbers every field in the sections that follow.
            AddSectionClassification(mainPanel, useCategoryHeader, ref currentJumpIndex);
            AddSectionAccounts(mainPanel, profile, useCategoryHeader, ref currentJumpIndex);
            // Sender, receiver, goods and invoice are the only sections that receive the relevant
            // fields, and the only ones that can vanish because their key fields are not relevant
            // to the profile.
            AddSectionSender(mainPanel, useCategoryHeader, ref currentJumpIndex, relevantFieldsForProfile);
            AddSectionReceiver(mainPanel, profile, useCategoryHeader, ref currentJumpIndex, relevantFieldsForProfile);

            AddSectionGoods(mainPanel, useCategoryHeader, ref currentJumpIndex, relevantFieldsForProfile);
            AddSectionInvoice(mainPanel, useCategoryHeader, ref currentJumpIndex, relevantFieldsForProfile);

            AddSectionHeadData(mainPanel, profile, useCategoryHeader, ref currentJumpIndex);
            // The amounts section also nests the optional accounting table, the ERP table and the
            // line item grid, which is why it needs the doctype.
            AddSectionAmounts(mainPanel, profile, useCategoryHeader, ref currentJumpIndex, doctype);

            AddSectionDistributionWorkflow(mainPanel, useCategoryHeader, ref currentJumpIndex);

            // Receives the container so it can record the name of its panel there, or null when
            // the section is hidden.
            AddSectionMiscellanenousFields(mainPanel, profile, useCategoryHeader, ref currentJumpIndex,
                configuredLayoutContainer);

            AddSectionMetadata(mainPanel, profile, useCategoryHeader, ref currentJumpIndex);

            #endregion

            // Finalize wires the container to basePanel and runs one last highlighting
            // registration over the whole tree, so every section must be added before this call.
            return Finalize(configuredLayoutContainer, basePanel);
        }

        /// <summary>
        /// Appends the metadata fields only when Completion_ShowMetadataTabControl is set. The
        /// default is false, so a profile without that setting gets no metadata section, and the
        /// counter is left untouched.
        /// </summary>
        private void AddSectionMetadata(LayoutItem layoutItem, Profile profile, bool useCategoryHeader, ref int currentJumpIndex)
        {
            var isTabControlVisible = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ShowMetadataTabControl, false);

            if (!isTabControlVisible)
            {
                return;
            }

            if (useCategoryHeader)
            {
                // The header exists only when headers are enabled. It takes its jump index before
                // the panel, so it comes before the panel in jump order.
                layoutItem.CreateHeaderLabel("lblMetadata",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.Metadaten)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameMetadata);
            }

            // The usual flow-panel pattern: auto-sized to its content, not scrolling itself,
            // docked to the top, and given its own jump index before its fields take theirs.
            var flowLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelMetadata", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            // Field names come from nameof on MetadataBuchhaltungFields, so renaming one of those
            // properties also renames the bound field here; the literal strings used in other
            // sections have no such link.
            flowLayoutPanel.CreateInputField(nameof(MetadataBuchhaltungFields.Barcode), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMetadata);

            flowLayoutPanel.CreateInputField(nameof(MetadataBuchhaltungFields.FileName), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMetadata);

            flowLayoutPanel.CreateInputField(nameof(MetadataBuchhaltungFields.OriginalFileName), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMetadata);

            flowLayoutPanel.CreateInputField(nameof(MetadataBuchhaltungFields.DocumentInputDate), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMetadata);

            flowLayoutPanel.CreateInputField(nameof(MetadataBuchhaltungFields.AssignedUser), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMetadata);
        }

        /// <summary>
        /// Appends ten UserDefined fields when Completion_ShowMiscellanenousTabControl is set
        /// (default false), and reports back through the container which panel holds them.
        /// </summary>
        private void AddSectionMiscellanenousFields(LayoutItem layoutItem, Profile profile, bool useCategoryHeader,
            ref int currentJumpIndex, ConfiguredLayoutContainer configuredLayoutContainer)
        {
            var isTabControlVisible = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, false);

            if (!isTabControlVisible)
            {
                // Set to null on the hidden path, so MiscellanenousContainer is null exactly when
                // this section was skipped and holds the panel name otherwise.
                configuredLayoutContainer.MiscellanenousContainer = null;
                return;
            }

            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblMiscellanenous",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.Weitere)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameMiscellanenous);
            }

            var flowLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelMiscellanenous", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            // Jump order runs from UserDefined1 to UserDefined10, because each call draws the next
            // index from the counter.
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined1), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined2), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined3), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined4), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined5), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined6), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined7), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined8), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined9), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);
            flowLayoutPanel.CreateInputField(nameof(AdditionalProductFields.UserDefined10), false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameMiscellanenous);

            // Written only after the panel is filled. What is stored is the panel's Name, not the
            // item itself.
            configuredLayoutContainer.MiscellanenousContainer = flowLayoutPanel.Name;
        }

        /// <summary>
        /// Unlike most sections, this one has no gate of its own. The header appears whenever
        /// headers are on, even when every sub-block below is switched off by its own setting,
        /// since ACCOUNTING_WithFields, ACCOUNTING_WithAccountingTable and
        /// ACCOUNTING_WithLineItemData all default to false.
        /// </summary>
        private void AddSectionAmounts(LayoutItem layoutItem, Profile profile, bool useCategoryHeader, ref int currentJumpIndex, Doctype doctype)
        {
            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblAmounts",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.Betraege)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
            }

            // Order inside the section: the fixed-position amount grid, then the additional amount
            // fields and the accounting table, then the ERP table and the line item grid. Each
            // sub-method checks its own setting and returns without touching the counter when it
            // is off.
            AddToSectionAmountFields(layoutItem, profile, ref currentJumpIndex);
            AddToSectionAccountingTable(layoutItem, profile, ref currentJumpIndex);

            AddToSectionLineItemData(layoutItem, profile, useCategoryHeader, ref currentJumpIndex, doctype);

            // Registers everything added to mainPanel so far, not only this section's items,
            // because layoutItem here is the main panel passed in by Create.
            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Gate for both the ERP block and the line item grid; ACCOUNTING_WithLineItemData defaults
        /// to false. When it is on, the ERP block can still be skipped by its own setting.
        /// </summary>
        private void AddToSectionLineItemData(LayoutItem layoutItem, Profile profile, bool useCategoryHeader,
            ref int currentJumpIndex, Doctype doctype)
        {
            var enableLineItemData = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_WithLineItemData, false);

            if (!enableLineItemData)
            {
                return;
            }

            AddToSectionErpData(layoutItem, profile, useCategoryHeader, ref currentJumpIndex);
            AddToSectionLineItemDataControl(layoutItem, profile, useCategoryHeader, ref currentJumpIndex, doctype);
        }

        /// <summary>
        /// Adds the ERP header and the ERP table. CanFillPositionsFromCommoditiesManagement
        /// defaults to true here, so a profile with line item data enabled but no explicit value
        /// for this setting gets the ERP table.
        /// </summary>
        private void AddToSectionErpData(LayoutItem layoutItem, Profile profile, bool useCategoryHeader,
            ref int currentJumpIndex)
        {
            var canFillPositionsFromCommoditiesManagement = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, true);

            if (!canFillPositionsFromCommoditiesManagement)
            {
                return;
            }

            if (useCategoryHeader)
            {
                // The ERP header is tagged with ControlGroupNameErpData, the same group the line
                // item header reuses below.
                layoutItem.CreateHeaderLabel("lblErpData",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.ERP_Daten)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameErpData);
            }

            AddToSectionErpTable(layoutItem, profile, ref currentJumpIndex);
        }

        /// <summary>
        /// Adds an optional header, a shortcut button and the line item grid bound to the doctype's
        /// position table, in that jump order.
        /// </summary>
        private void AddToSectionLineItemDataControl(LayoutItem layoutItem, Profile profile, bool useCategoryHeader,
            ref int currentJumpIndex, Doctype doctype)
        {
            // Height for the grid's minimum size, 360 by default. AddToSectionErpTable reads the
            // same setting, so both grids share one height value.
            var heightLineItemData =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.CompletionLineItemDataControlHeight,
                    360);

            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblLineItemDataControl",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.Positionsdaten)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameErpData);
            }

            // The button is bound to the command named by
            // ConstantCommandNames.FillTaxWithPositionData. It sits before the grid and takes the
            // next jump index, so the jump sequence reaches it first.
            var buttonRefreshBottom = layoutItem.CreateShortCutButton(ConstantCommandNames.FillTaxWithPositionData);
            buttonRefreshBottom.SetupJumpIndex(currentJumpIndex++);
            buttonRefreshBottom.Anchor = AnchorStyles.None;
            buttonRefreshBottom.Dock = DockStyle.Top;
            // The image is given as a resource name string produced by nameof, and the tooltip is
            // translated here while the layout is built and stored as a configuration string.
            buttonRefreshBottom.AddConfiguration("Image",
                nameof(Properties.Resources.arrow_large_up));
            var toolTip = _translationService.Translate(valreza.Translation.TranslationKeys.Daten_aus_Positionsdaten_uebernehmen);
            buttonRefreshBottom.AddConfiguration("ToolTip", toolTip);


            // Unlike the items made by the Create helpers, this item is constructed directly from
            // an assembly-qualified type name string, so it has to be added to Childs by hand at
            // the end of this method.
            var lineItemDataControl =
                new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "LineItems")
                {
                    Dock = DockStyle.Fill
                };

            // The data source name comes from GetTableNameForPositions for the given doctype,
            // whereas the ERP grid uses the fixed CommoditiesManagementDelivered source.
            lineItemDataControl.DataSourceName = GetTableNameForPositions(doctype);
            lineItemDataControl.Dock = DockStyle.Fill;
            // Minimum 600 wide and the configured height; when the setting is absent that is 600
            // by 360.
            lineItemDataControl.SetMinimumSize(600, heightLineItemData);
            lineItemDataControl.SetupJumpIndex(currentJumpIndex++);
            // Explicit add into the caller's panel; the Create helpers used elsewhere are not
            // followed by such a call.
            layoutItem.Childs.Add(lineItemDataControl);
        }

        /// <summary>
        /// Builds the ERP counterpart of the line item block: a button bound to
        /// FillTaxWithERPPositionData, then a grid bound to CommoditiesManagementDelivered. Each
        /// takes one jump index, the button first.
        /// </summary>
        private void AddToSectionErpTable(LayoutItem layoutItem, Profile profile, ref int currentJumpIndex)
        {
            var heightErpTableControl =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.CompletionLineItemDataControlHeight,
                    360);

            var buttonRefreshBottom = layoutItem.CreateShortCutButton(ConstantCommandNames.FillTaxWithERPPositionData);
            buttonRefreshBottom.SetupJumpIndex(currentJumpIndex++);
            buttonRefreshBottom.Anchor = AnchorStyles.None;
            buttonRefreshBottom.Dock = DockStyle.Top;
            buttonRefreshBottom.AddConfiguration("Image",
                nameof(Properties.Resources.arrow_large_up));
            var toolTip = _translationService.Translate(valreza.Translation.TranslationKeys.Daten_aus_ERP_uebernehmen);
            buttonRefreshBottom.AddConfiguration("ToolTip", toolTip);

            // DataSourceName is set in the initializer here, while the other line item grid sets
            // it after construction; either way it is fixed before the item is added to Childs.
            var lineItemDataControl =
                new LayoutItem("valreza.Nornetix.Completion.Controls.LineItemDataControl, valreza.Nornetix, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "LineItems")
                {
                    Dock = DockStyle.Fill,
                    DataSourceName = "CommoditiesManagementDelivered"
                };

            lineItemDataControl.Dock = DockStyle.Fill;
            lineItemDataControl.SetMinimumSize(600, heightErpTableControl);
            lineItemDataControl.SetupJumpIndex(currentJumpIndex++);
            layoutItem.Childs.Add(lineItemDataControl);
        }

        /// <summary>
        /// Gated by ACCOUNTING_WithAccountingTable, default false. When on, the additional amount
        /// fields come first and the accounting table second, which fixes their jump order.
        /// </summary>
        private void AddToSectionAccountingTable(LayoutItem layoutItem, Profile profile, ref int currentJumpIndex)
        {
            var withAccountingTable = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_WithAccountingTable, false);
            if (!withAccountingTable)
            {
                return;
            }

            AddToSectionAdditionalAmountFields(layoutItem, profile, ref currentJumpIndex);

            AddToSectionAccountingTableControl(layoutItem, profile, ref currentJumpIndex);
        }

        /// <summary>
        /// The accounting table uses the type
        /// CompletionControlTypeNames.LineItemTaxCompletionControl and is bound to the
        /// AccountingTable data source. Its height setting defaults to 360 and is applied both as
        /// ControlSize and as minimum size, so it starts at 600 by 360 with that same value as its
        /// minimum.
        /// </summary>
        private void AddToSectionAccountingTableControl(LayoutItem layoutItem, Profile profile, ref int currentJumpIndex)
        {
            var heightAccountingTableConfirmation =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.ACCOUNTING_CompletionAccountingTableHeight,
                    360);
            var lineItemDataControl =
                new LayoutItem(CompletionControlTypeNames.LineItemTaxCompletionControl,
                    "lineItemTaxCompletionControl")
                {
                    DataSourceName = "AccountingTable",
                    ControlSize = new ControlSize(600, heightAccountingTableConfirmation),
                    Dock = DockStyle.Top
                };
            lineItemDataControl.SetMinimumSize(600, heightAccountingTableConfirmation);
            lineItemDataControl.SetupJumpIndex(currentJumpIndex++);
            // Added by hand like the grids above, but docked to the top instead of filling.
            layoutItem.Childs.Add(lineItemDataControl);
        }

        /// <summary>
        /// Chooses between two field sets. With CanFillPositionsFromCommoditiesManagement on
        /// (default true), the seven goods-value and discount fields are added whatever
        /// CAN_USE_QUANETRO says. Only when that setting is off and CAN_USE_QUANETRO is on do the
        /// two household service fields appear; with both off, nothing is added.
        /// </summary>
        private void AddToSectionAdditionalAmountFields(LayoutItem layoutItem, Profile profile, ref int currentJumpIndex)
        {
            var canFillPositionsFromCommoditiesManagement = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, true);

            var canUseQuanetroWorkflow = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

            if (!canFillPositionsFromCommoditiesManagement && !canUseQuanetroWorkflow)
            {
                return;
            }

            // The panel takes its jump index only after the early return, so a skipped block
            // consumes no index.
            var flowLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelAdditionalAmountFields", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);
            
            if (canFillPositionsFromCommoditiesManagement)
            {
                // These fields share ControlGroupNameAmounts with the fixed amount grid and take
                // consecutive indices in the order written.
                flowLayoutPanel.CreateInputField("InvoiceValueOfGoods", false)
                    .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("PackagingAndShipping", false)
                    .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("Packaging", false)
                    .SetupJumpIndex(
                        currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("Shipping", false)
                    .SetupJumpIndex(
                        currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("UsedPartsTax", false)
                    .SetupJumpIndex(
                        currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("DiscountTotal", false)
                    .SetupJumpIndex(
                        currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameAmounts);
                flowLayoutPanel.CreateInputField("TotalDiscountRate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);

                // Highlighting is registered on this panel only, and both branches make the same
                // call.
                AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());
            }
            else
            {
                // Reached only when CanFillPositionsFromCommoditiesManagement is false and
                // CAN_USE_QUANETRO is true, because the if above takes precedence and the early
                // return covers both being false.
                flowLayoutPanel.CreateInputField("HouseholdServiceAmount", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);

                flowLayoutPanel.CreateInputField("HouseholdServiceType", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);

                AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());
            }
        }

        /// <summary>
        /// Fixed-position grid of amount fields, gated by ACCOUNTING_WithFields (default false).
        /// Unlike the flow panels elsewhere, this is a plain panel with absolute locations: columns
        /// at X 0, 200, 400 and 600, and rows 36 apart from Y 0 to 216.
        /// </summary>
        private void AddToSectionAmountFields(LayoutItem layoutItem, Profile profile, ref int currentJumpIndex)
        {
            var withFields = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_WithFields, false);
            if (!withFields)
            {
                return;
            }

            var flowLayoutPanel = layoutItem
                .CreatePanel("flPanelAmountFields");
            flowLayoutPanel.Dock = DockStyle.Top;
            // The height is in pixels, not percent. The 200 is only a starting value, replaced
            // once all fields are placed.
            flowLayoutPanel.ControlSize.IsHeigthInPercent = false;
            flowLayoutPanel.ControlSize.Height = 200;

            // 1. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("CurrencyUnit", false).SetLocation(0, 0), 0, 0, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);
            // UpdateAmountLayoutItem gets the field, a column index, a row index and the counter
            // by value, so this method never advances currentJumpIndex and the next section
            // continues from the value it had on entry. Net is column 0, row 1, at Y 36, one row
            // below CurrencyUnit at row 0.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("Net", false).SetLocation(0, 36), 0, 1, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);
            // VAT, TaxRateKey1 and Gross complete row 1 at X 200, 400 and 600; the column index
            // passed always equals X divided by 200.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("VAT", false).SetLocation(200, 36), 1, 1, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("TaxRateKey1", false).SetLocation(400, 36), 2, 1, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("Gross", false).SetLocation(600, 36), 3, 1, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);

            // 2. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel.CreateInputField("Net2", false).SetLocation(0, 72), 0, 2, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);
            // Row 2 at Y 72 (2 × 36) repeats the net, VAT and tax-key columns and has no gross
            // column.
            UpdateAmountLayoutItem(flowLayoutPanel.CreateInputField("VAT2", false).SetLocation(200, 72), 1, 2, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("TaxRateKey2", false).SetLocation(400, 72), 2, 2, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);

            // 3. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel.CreateInputField("Net3", false).SetLocation(0, 108), 0, 3, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);
            // Row 3 at Y 108 puts UsedPartsTax in the VAT column at X 200, between Net3 and
            // TaxRateKey3.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("UsedPartsTax", false).SetLocation(200, 108), 1, 3, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("TaxRateKey3", false).SetLocation(400, 108), 2, 3, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameAmounts);

            // 4. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("NetTotal", false).SetLocation(0, 144), 0, 4, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);
            // Row 4 at Y 144 holds the two totals. Rows 5 and 6 follow at Y 180 and 216 with two
            // columns each.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("VatTotal", false).SetLocation(200, 144), 1, 4, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameAmounts);

            //5. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("InvoiceValueOfGoods", false).SetLocation(0, 180), 0, 5, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAmounts);
            // Column 1 of row 5, at X 200, next to InvoiceValueOfGoods in column 0.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("PackagingAndShipping", false).SetLocation(200, 180), 1, 5, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAmounts);

            //6. Zeile
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("DiscountTotal", false).SetLocation(0, 216), 0, 6, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAmounts);
            // Last cell of the grid, row 6 at Y 216; the height step below depends on this being
            // the lowest row.
            UpdateAmountLayoutItem(flowLayoutPanel
                    .CreateInputField("TotalDiscountRate", false).SetLocation(200, 216), 1, 6, currentJumpIndex)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAmounts);

            // Recomputes the panel height as the lowest bottom edge among its children, so the
            // panel fits the grid. For example, if the field at Y 216 is 36 tall, the height
            // becomes 252.
            flowLayoutPanel.ControlSize.Height = flowLayoutPanel.Childs.Max(x => x.Location.Y + x.ControlSize.Height);

            AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());
        }

        /// <summary>
        /// Head data has no gate of its own; only the payment-condition block inside it depends on
        /// a setting.
        /// </summary>
        private void AddSectionHeadData(LayoutItem layoutItem, Profile profile, bool useCategoryHeader, ref int currentJumpIndex)
        {
            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblHeadData",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys
                                .Kopfdaten)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameHeadData);
            }

            // The profile is passed on only for the payment-condition decision made further down.
            AddToSectionHeadDataFields(layoutItem, ref currentJumpIndex,profile);
           
            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }
        /// <summary>
        /// Places the ten payment-condition fields in one of two ways. When
        /// ACCOUNTING_EnablePaymentConditions is true (default false), they go into a group box
        /// with absolute positions; otherwise they are plain flow items directly in the caller's
        /// panel. Both branches add the same fields in the same order, but the boxed one uses one
        /// more jump index, for the box itself.
        /// </summary>
        private void AddToSectionPaymentconditions(LayoutItem layoutItem, ref int currentJumpIndex, Profile profile)
        {
            var showPaymentConditions = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions, false);
            if (showPaymentConditions)
            {
                var paymentConditionGroupBox = layoutItem.CreateGroupBox((_translationService.Translate(valreza.Translation.TranslationKeys.Zahlungskonditionen)));

                // Layout constants: 10 px spacing plus a 12 px row offset give offset 22, the Y of
                // the first field inside the box.
                const int paymentConditionGroupBoxSpacing = 10;
                const int rowOffset = 12;
                const int offset = paymentConditionGroupBoxSpacing + rowOffset;

                // Box size traced: width 666 + 12 × 2 = 690, height 216 + 10 + 12 × 2 = 250. Six
                // rows 36 tall starting at Y 22 end at 238, which leaves 12 px below the last row.
                paymentConditionGroupBox
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox)
                    .SetControlSize(new ControlSize(width: 666 + rowOffset * 2, height: 216 + paymentConditionGroupBoxSpacing + rowOffset * 2));

                // The first two fields span both columns at width 663, from X 12 to 675; the other
                // eight are paired at width 333 in a left and a right column.
                var paymentConditionDocument = paymentConditionGroupBox
                    .CreateInputField("PaymentConditionDocument", false)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                paymentConditionDocument.ControlSize = new ControlSize(663, false, 36);
                // SetupJumpIndex is chained after SetLocation here and before it in the fields
                // below; either way the index comes from the counter in creation order.
                paymentConditionDocument
                    .SetLocation(rowOffset, 0 + offset)
                    .SetupJumpIndex(currentJumpIndex++);

                var paymentConditionFibu = paymentConditionGroupBox
                    .CreateInputField("PaymentConditionFibu", false)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                paymentConditionFibu.ControlSize = new ControlSize(663, false, 36);
                paymentConditionFibu
                    .SetLocation(rowOffset, 36 + offset)
                    .SetupJumpIndex(currentJumpIndex++);

                // Row Y values: 72 + 22 = 94 here, then 130, 166 and 202 for the three discount
                // rows.
                paymentConditionGroupBox
                    .CreateInputField("PaymentValueDate", false)
                    .SetLocation(rowOffset, 72 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                // The right column starts at 330 + 12 = 342, so a right-column field ends at 342 +
                // 333 = 675, level with the right edge of the full-width rows above.
                paymentConditionGroupBox
                    .CreateInputField("PaymentDueDate", false)
                    .SetLocation(330 + rowOffset, 72 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount1ToDate", false)
                    .SetLocation(rowOffset, 108 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount1Percent", false)
                    .SetLocation(330 + rowOffset, 108 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount2ToDate", false)
                    .SetLocation(rowOffset, 144 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount2Percent", false)
                    .SetLocation(330 + rowOffset, 144 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount3ToDate", false)
                    .SetLocation(rowOffset, 180 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

                paymentConditionGroupBox
                    .CreateInputField("PaymentCDiscount3Percent", false)
                    .SetLocation(330 + rowOffset, 180 + offset)
                    .SetupJumpIndex(currentJumpIndex++)
                    .SetControlSize(new ControlSize(width: 333, height: 36))
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);

            }
            else
            {
                // Fallback branch: the same fields as plain flow items in the caller's panel, with
                // no box, no fixed sizes and no locations. No index is spent on a box, so this
                // branch uses ten indices instead of eleven.
                layoutItem
                    .CreateInputField("PaymentConditionDocument", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentConditionFibu", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentValueDate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentDueDate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount1ToDate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount1Percent", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount2ToDate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount2Percent", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount3ToDate", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
                layoutItem
                    .CreateInputField("PaymentCDiscount3Percent", false)
                    .SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName, ControlGroupNamePaymentConditionGrpBox);
            }
        }

        /// <summary>
        /// Builds the head-data flow panel: document numbers and dates, job references, posting
        /// texts and comments, accounts and cost assignments, payment data, then the payment
        /// conditions and finally Comment, all in one run of jump indices.
        /// </summary>
        private void AddToSectionHeadDataFields(LayoutItem layoutItem, ref int currentJumpIndex, Profile profile)
        {
            var flowLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelHeadData", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            // The order of fields here is the jump order. Inserting a field shifts the index of
            // every later field in this panel and in all later sections.
            flowLayoutPanel.CreateInputField("DocumentNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("CreditNoteNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("DocumentDate", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("InvoiceNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("InvoiceNumber2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("InvoiceDate", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("JobDate", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("OrderNo", false)
                .SetupJumpIndex(
                    currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("DeliveryNoteNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("MainJobNumber1", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("MainJobNumber2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("MainJobNumber3", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("TransportEquipment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("JobReference1", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("JobReference2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("JobReference3", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("JobNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("ServiceDate", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("ServiceDateEnd", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("AccountingPeriod", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("DocumentContext", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("CostType", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("PostingText", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel
                .CreateInputField("PostingText2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel
                .CreateInputField("PostingComment1", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel
                .CreateInputField("PostingComment2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel
                .CreateInputField("PostingComment3", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("ImpersonalAccount", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("PostingAccount", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("CostCentre", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel
                .CreateInputField("CostCentre2", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("CostObject", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("Project", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("PaymentType", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("PayLock", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("CheckStatus", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);
            flowLayoutPanel.CreateInputField("AccountingBusinessKey", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);


            // Payment conditions are nested inside this flow panel between AccountingBusinessKey
            // and Comment, so their indices fall between those two fields. In the boxed variant
            // the whole box is one flow item at this spot.
            AddToSectionPaymentconditions(flowLayoutPanel, ref currentJumpIndex, profile);

            // Comment is added after the payment conditions and takes the first index after them.
            flowLayoutPanel
                .CreateInputField("Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameHeadData);

            AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());

        }

        /// <summary>
        /// Shown only when at least one relevant field passes IsInvoiceAddressField. Within it, the
        /// single ReceiverOfInvoice field and the receiver-of-invoice detail block are each added
        /// only when their own fields are relevant.
        /// </summary>
        private void AddSectionInvoice(LayoutItem layoutItem, bool useCategoryHeader, ref int currentJumpIndex,
            List<Field> relevantFieldsForProfile)
        {
            var anyInvoiceReceiverFieldAvailable =
                relevantFieldsForProfile.Any(field => field.IsInvoiceAddressField());

            if (!anyInvoiceReceiverFieldAvailable)
            {
                return;
            }

            var isInvoiceFieldAvailable =
                relevantFieldsForProfile.Any(field =>
                    field.InternalName == "ReceiverOfInvoice");
            // The detail block is triggered by the region field or by any field for which
            // IsReceiverOfInvoiceDataField holds. Once it is, the region and all the address
            // fields are added, not just the relevant ones.
            var isInvoiceDataAvailable =
                relevantFieldsForProfile.Any(field =>
                    field.InternalName == "ReceiverOfInvoiceRegion" ||
                    field.IsReceiverOfInvoiceDataField());

            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblInvoiceAddresses",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys
                                .Rechnungsadressaten)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameInvoiceAddresses);
            }

            if (isInvoiceFieldAvailable)
            {
                AddToSectionReceiverOfInvoice(layoutItem, ref currentJumpIndex);
            }

            if (isInvoiceDataAvailable)
            {
                // This sub-header is created whenever the detail block is, whatever
                // useCategoryHeader says, and it takes no jump index.
                layoutItem.CreateHeaderLabel("lblReceiverOfInvoice",
                    _translationService.Translate(
                        valreza.Translation.TranslationKeys
                            .Rechnungsempfaenger)).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
                // The region block is added before the individual address fields, so it comes
                // first both on screen and in jump order.
                AddToSectionReveiverOfInvoceRegion(layoutItem, ref currentJumpIndex);
                AddToSectionReveiverOfInvoceFields(layoutItem, ref currentJumpIndex);
            }

            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Adds all eleven receiver-of-invoice address fields, from description to country, once
        /// the caller has decided to show the block.
        /// </summary>
        private void AddToSectionReveiverOfInvoceFields(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverOfInvoiceFields = layoutItem
                .CreateFlowLayoutPanel("flPanelReveiverOfInvoceFields", true);
            receiverOfInvoiceFields.AutoScroll = false;
            receiverOfInvoiceFields.AutoSize = true;
            receiverOfInvoiceFields.Dock = DockStyle.Top;
            receiverOfInvoiceFields.SetupJumpIndex(currentJumpIndex++);

            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceDescription", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceCompany", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceSalutation", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceTitle", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceFirstName", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceSurname", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceDepartment",
                    false).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceStreet", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceZip", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceCity", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);
            receiverOfInvoiceFields.CreateInputField("ReceiverOfInvoiceCountry", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ReceiverOfInvoiceControlGroup);

            AddAllChildsForHighlighting(receiverOfInvoiceFields, new AlwaysJump());
        }

        /// <summary>
        /// Region panel holding a multi-textblock control for ReceiverOfInvoiceRegion. The panel
        /// takes a jump index but the control does not, unlike the ReceiverRegion control in the
        /// receiver section.
        /// </summary>
        private void AddToSectionReveiverOfInvoceRegion(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverOfInvoiceRegion = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverOfInvoiceRegion", true);
            receiverOfInvoiceRegion.Dock = DockStyle.Top;
            receiverOfInvoiceRegion.AutoScroll = false;
            receiverOfInvoiceRegion.AutoSize = true;
            receiverOfInvoiceRegion.SetupJumpIndex(currentJumpIndex++);
            receiverOfInvoiceRegion.CreateMultiTextblockControl("ReceiverOfInvoiceRegion", false).AddConfiguration(ControlGroupIdentifierName, ReceiverOfInvoiceControlGroup);
            // Minimum and initial size of the panel are both set to 380 by 96.
            receiverOfInvoiceRegion.SetMinimumSize(new ControlSize(380, 96));
            receiverOfInvoiceRegion.SetControlSize(new ControlSize(380, 96));

            AddAllChildsForHighlighting(receiverOfInvoiceRegion, new AlwaysJump());
        }
        /// <summary>
        /// Shown only when at least one relevant field passes IsGoodsAddressField. Four flags then
        /// pick the sub-blocks: the single SenderOfGoods and ReceiverOfGoods fields, the sender
        /// detail block and the receiver detail block.
        /// </summary>
        private void AddSectionGoods(LayoutItem layoutItem, bool useCategoryHeader, ref int currentJumpIndex,
            List<Field> relevantFieldsForProfile)
        {
            var anyGoodsAddressFieldAvailable =
                relevantFieldsForProfile.Any(field =>
                    field.IsGoodsAddressField());

            if (!anyGoodsAddressFieldAvailable)
            {
                return;
            }

            var isSenderOfGoodsFieldAvailable =
                relevantFieldsForProfile.Any(field => field.InternalName == "SenderOfGoods");
            var isReceiverOfGoodsFieldAvailable =
                relevantFieldsForProfile.Any(field => field.InternalName == "ReceiverOfGoods");
            var isSenderOfGoodsDataAvailable =
                relevantFieldsForProfile.Any(
                    field => field.InternalName == "SenderOfGoodsRegion" ||
                             field.IsSenderOfGoodsDataField());
            var isReceiverOfGoodsDataAvailable =
                relevantFieldsForProfile.Any(
                    field => field.InternalName == "ReceiverOfGoodsRegion" ||
                             field.IsReceiverOfGoodsDataField());

            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblGoodsAddresses",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Warenadressaten)).SetupJumpIndex(currentJumpIndex++)
                        .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameGoodsAddresses);
            }

            // If either single field is relevant, both single-field panels are added, sender
            // first.
            if (isSenderOfGoodsFieldAvailable || isReceiverOfGoodsFieldAvailable)
            {
                AddToSectionSenderOfGoods(layoutItem, ref currentJumpIndex);
                AddToSectionRecveiverOfGoods(layoutItem, ref currentJumpIndex);
            }

            if (isSenderOfGoodsDataAvailable)
            {
                // Detail-block sub-headers are created whenever their block is, whatever
                // useCategoryHeader says, and they take no jump index.
                layoutItem.CreateHeaderLabel("lblSenderOfGoods",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Warenabsender)).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
                AddToSectionSenderOfGoodsRegion(layoutItem, ref currentJumpIndex);
                AddToSectionSenderOfGoodsFields(layoutItem, ref currentJumpIndex);
            }

            if (isReceiverOfGoodsDataAvailable)
            {
                layoutItem.CreateHeaderLabel("lblReceiverOfGoods",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Warenempfaenger)).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
                // As with the sender block, the region panel comes before the address fields.
                AddToSectionReceiverOfGoodsRegion(layoutItem, ref currentJumpIndex);
                AddToSectionReceiverOfGoodsFields(layoutItem, ref currentJumpIndex);
            }

            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Wraps the single ReceiverOfInvoice field in its own flow panel. The field is tagged with
        /// the invoice-addresses group, not the receiver-of-invoice group.
        /// </summary>
        private void AddToSectionReceiverOfInvoice(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverofInvoice = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverOfInvoice", true);
            receiverofInvoice.AutoSize = true;
            receiverofInvoice.AutoScroll = false;
            receiverofInvoice.Dock = DockStyle.Top;
            receiverofInvoice.SetupJumpIndex(currentJumpIndex++);

            receiverofInvoice.CreateInputField("ReceiverOfInvoice", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameInvoiceAddresses);

            AddAllChildsForHighlighting(receiverofInvoice, new AlwaysJump());
        }

        /// <summary>
        /// ReceiverOfGoodsRegion panel: the panel takes a jump index and the multi-textblock
        /// control inside it takes none. Minimum and initial size are both 380 by 96.
        /// </summary>
        private void AddToSectionReceiverOfGoodsRegion(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverOfGoodsRegion = layoutItem
                .CreateFlowLayoutPanel("flPanelRceiverOfGoodsRegion", true);
            receiverOfGoodsRegion.Dock = DockStyle.Top;
            receiverOfGoodsRegion.AutoScroll = false;
            receiverOfGoodsRegion.SetupJumpIndex(currentJumpIndex++);
            receiverOfGoodsRegion.CreateMultiTextblockControl("ReceiverOfGoodsRegion", false)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameReceiverOfGoods);
            receiverOfGoodsRegion.SetMinimumSize(new ControlSize(380, 96));
            receiverOfGoodsRegion.SetControlSize(new ControlSize(380, 96));

            AddAllChildsForHighlighting(receiverOfGoodsRegion, new AlwaysJump());
        }

        /// <summary>
        /// Adds the eleven receiver-of-goods fields. AutoSize is set after SetupJumpIndex here,
        /// which does not affect the order of indices.
        /// </summary>
        private void AddToSectionReceiverOfGoodsFields(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverOfGoodsFields = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverOfGoodsFields", true);
            receiverOfGoodsFields.AutoScroll = false;
            receiverOfGoodsFields.Dock = DockStyle.Top;
            receiverOfGoodsFields.SetupJumpIndex(currentJumpIndex++);
            receiverOfGoodsFields.AutoSize = true;

            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsDescription", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsCompany", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsSalutation", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsTitle", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsFirstName", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsSurname", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsDepartment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsStreet", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsZip", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsCity", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);
            receiverOfGoodsFields.CreateInputField("ReceiverOfGoodsCountry", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiverOfGoods);

            AddAllChildsForHighlighting(receiverOfGoodsFields, new AlwaysJump());
        }

        /// <summary>
        /// SenderOfGoodsRegion panel, built the same way as the other region panels: the panel
        /// takes an index, and the control inside is tagged but takes none.
        /// </summary>
        private void AddToSectionSenderOfGoodsRegion(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var senderOfGoodsRegion = layoutItem
                .CreateFlowLayoutPanel("flPanelSenderOfGoodsRegion", true);
            senderOfGoodsRegion.Dock = DockStyle.Top;
            senderOfGoodsRegion.AutoScroll = false;
            senderOfGoodsRegion.AutoSize = true;
            senderOfGoodsRegion.SetupJumpIndex(currentJumpIndex++);
            senderOfGoodsRegion.CreateMultiTextblockControl("SenderOfGoodsRegion", false)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameSenderOfGoods);
            senderOfGoodsRegion.SetMinimumSize(new ControlSize(380, 96));
            senderOfGoodsRegion.SetControlSize(new ControlSize(380, 96));

            AddAllChildsForHighlighting(senderOfGoodsRegion, new AlwaysJump());
        }

        /// <summary>
        /// Adds the eleven sender-of-goods fields in the same order as the receiver blocks:
        /// description, company, salutation, title, first name, surname, department, street, zip,
        /// city, country.
        /// </summary>
        private void AddToSectionSenderOfGoodsFields(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var senderOfGoodsFields = layoutItem
                .CreateFlowLayoutPanel("flPanelSenderOfGoods", true);
            senderOfGoodsFields.AutoSize = true;
            senderOfGoodsFields.AutoScroll = false;
            senderOfGoodsFields.Dock = DockStyle.Top;
            senderOfGoodsFields.SetupJumpIndex(currentJumpIndex++);

            senderOfGoodsFields.CreateInputField("SenderOfGoodsDescription", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsCompany", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsSalutation", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsTitle", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsFirstName", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsSurname", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsDepartment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsStreet", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsZip", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsCity", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);
            senderOfGoodsFields.CreateInputField("SenderOfGoodsCountry", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSenderOfGoods);

            AddAllChildsForHighlighting(senderOfGoodsFields, new AlwaysJump());
        }

        /// <summary>
        /// Single ReceiverOfGoods field panel. It makes no highlighting call of its own; its items
        /// are covered when AddSectionGoods registers the whole main panel at its end.
        /// </summary>
        private void AddToSectionRecveiverOfGoods(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverOfGoods = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverOfGoods", true);
            receiverOfGoods.AutoSize = true;
            receiverOfGoods.AutoScroll = false;
            receiverOfGoods.Dock = DockStyle.Top;
            receiverOfGoods.SetupJumpIndex(currentJumpIndex++);
            receiverOfGoods.CreateInputField("ReceiverOfGoods", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameGoodsAddresses);
        }
        /// <summary>
        /// Single SenderOfGoods field panel, added just before the ReceiverOfGoods panel. Like that
        /// one, it relies on the caller's highlighting call.
        /// </summary>
        private void AddToSectionSenderOfGoods(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var senderOfGoods = layoutItem
                .CreateFlowLayoutPanel("flPanelSenderOfGoods", true);
            senderOfGoods.AutoSize = true;
            senderOfGoods.AutoScroll = false;
            senderOfGoods.Dock = DockStyle.Top;
            senderOfGoods.SetupJumpIndex(currentJumpIndex++);

            senderOfGoods.CreateInputField("SenderOfGoods", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameGoodsAddresses);
        }

        /// <summary>
        /// Always shown; there is no setting or field check, only the optional header. All fields
        /// go into one flow panel tagged with the distribution workflow group.
        /// </summary>
        private void AddSectionDistributionWorkflow(LayoutItem layoutItem, bool useCategoryHeader, ref int currentJumpIndex)
        {
            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblDistribution",
                        _translationService.Translate(
                            valreza.Translation.TranslationKeys.Verteilen)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameDistributionWorkflow);
            }

            var flowLayoutPanel =
                layoutItem
                    .CreateFlowLayoutPanel("flPanelDistributionWorkflow", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            flowLayoutPanel.CreateInputField("ContactAtReceiver", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("DepartmentAtReceiver", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("IsConfidential", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("ConfidentialityLevel", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowAccessGroup",
                    false).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            // Workflow steps 1 to 5 each get a user, a state and a comment field. Steps 1 to 3
            // also get a JalretorWorkflowStepNUser field.
            flowLayoutPanel.CreateInputField("WorkflowStep1User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("JalretorWorkflowStep1User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep1State", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel
                .CreateInputField("WorkflowStep1Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            // In step 2 this field is added before WorkflowStep2User, whereas in steps 1 and 3 it
            // comes after the plain user field, so the jump order differs from step to step.
            flowLayoutPanel.CreateInputField("JalretorWorkflowStep2User",
                    false).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep2User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep2State", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel
                .CreateInputField("WorkflowStep2Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep3User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("JalretorWorkflowStep3User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep3State", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel
                .CreateInputField("WorkflowStep3Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep4User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep4State", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel
                .CreateInputField("WorkflowStep4Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep5User", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("WorkflowStep5State", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel
                .CreateInputField("WorkflowStep5Comment", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            // After the steps come the start flag, the activity fields, owner, accounting area and
            // the sender and receiver GLN fields.
            flowLayoutPanel.CreateInputField("StartApprovalWorkflow",
                    false).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("ActivityNumber", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("DefaultActivity", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("ActivityLevel", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("Owner", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("AccountingArea", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("SenderGLN", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);
            flowLayoutPanel.CreateInputField("ReceiverGLN", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameDistributionWorkflow);

            AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());
        }

        /// <summary>
        /// Always shown. The doctype field comes first, followed by SubDoctype and TransactionType;
        /// with headers on they take indices 3, 4 and 5, as traced in Create.
        /// </summary>
        private void AddSectionClassification(LayoutItem layoutItem, bool useCategoryHeader, ref int currentJumpIndex)
        {
            if (useCategoryHeader)
            {
                layoutItem.CreateHeaderLabel("lblClassifictaion",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Klassifizierung)).SetupJumpIndex(currentJumpIndex++)
                    .AddConfiguration(ControlGroupIdentifierName,
                        ControlGroupNameClassificationSection);
            }

            var flowLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelClassification", true);
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.AutoScroll = false;
            flowLayoutPanel.Dock = DockStyle.Top;
            flowLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            // Built through CreateDoctypeField instead of CreateInputField, with true as its
            // argument where every input field here passes false.
            flowLayoutPanel.CreateDoctypeField(true).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameClassificationSection);
            flowLayoutPanel.CreateInputField("SubDoctype", false)
                .SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameClassificationSection);
            flowLayoutPanel.CreateInputField("TransactionType", false)
                .SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameClassificationSection);

            AddAllChildsForHighlighting(flowLayoutPanel, new AlwaysJump());
        }

        /// <summary>
        /// Always shown. Continuing the trace from Create with headers on: the header gets 6, the
        /// document input type panel and control 7 and 8, the organization panel 9 and its six
        /// fields 10 to 15, and the personal account panel and field 16 and 17.
        /// </summary>
        private void AddSectionAccounts(LayoutItem layoutItem, Profile profile, bool useCategoryHeader, ref int currentJumpIndex)
        {
            if (useCategoryHeader)
            {
                layoutItem
                    .CreateHeaderLabel("lblAccountsPanel",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Konten)).AddConfiguration(
                        ControlGroupIdentifierName,
                        ControlGroupNameAccountsSection).SetupJumpIndex(currentJumpIndex++);
            }

            AddToSectionDocumentInputType(layoutItem, ref currentJumpIndex);
            AddToSectionCompanyOrganizationvalreZa(layoutItem, ref currentJumpIndex, profile);
            AddToSectionPersonalAccount(layoutItem, ref currentJumpIndex, profile);

            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Shown only when SenderNameDocument or SenderCityDocument is among the relevant fields;
        /// once shown, every sender field is added, relevant or not.
        /// </summary>
        private void AddSectionSender(LayoutItem layoutItem, bool useCategoryHeader, ref int currentJumpIndex,
            List<Field> relevantFieldsForProfile)
        {
            var isFieldAvailable =
                relevantFieldsForProfile.Any(field => field.InternalName == "SenderNameDocument" ||
                                                      field.InternalName == "SenderCityDocument");
            if (!isFieldAvailable)
            {
                return;
            }

            if (useCategoryHeader)
            {
                layoutItem
                    .CreateHeaderLabel("lblSenderPanel",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Absender)).AddConfiguration(
                        ControlGroupIdentifierName,
                        ControlGroupNameSender).SetupJumpIndex(currentJumpIndex++);
            }

            AddToSectionSenderFields(layoutItem, ref currentJumpIndex);

            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Shown only when ReceiverRegion or ReceiverDescription is among the relevant fields. The
        /// region comes first, then the address fields.
        /// </summary>
        private void AddSectionReceiver(LayoutItem layoutItem, Profile profile, bool useCategoryHeader,
            ref int currentJumpIndex, List<Field> relevantFieldsForProfile)
        {
            var anyFieldAvailable =
                relevantFieldsForProfile.Any(field =>
                    field.InternalName == "ReceiverRegion" ||
                    field.InternalName == "ReceiverDescription");

            if (!anyFieldAvailable)
            {
                return;
            }

            if (useCategoryHeader)
            {
                layoutItem
                    .CreateHeaderLabel("lblReceiverPanel",
                        _translationService.Translate(valreza.Translation.TranslationKeys.Empfänger)).AddConfiguration(
                        ControlGroupIdentifierName,
                        ControlGroupNameReceiver).SetupJumpIndex(currentJumpIndex++);
            }

            AddToSectionReceiverRegionField(layoutItem, ref currentJumpIndex);
            AddToSectionReceiverAddressFields(layoutItem, ref currentJumpIndex);
            AddAllChildsForHighlighting(layoutItem, new AlwaysJump());
        }

        /// <summary>
        /// A size with height 0 gives the panel a 380 px minimum width only. The region control
        /// inside is set to 380 by 96 and, unlike the goods and invoice regions, takes its own jump
        /// index after the panel's.
        /// </summary>
        private void AddToSectionReceiverRegionField(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var size = new ControlSize(380, 0);
            var receiverRegionLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverRegion", true);
            receiverRegionLayoutPanel.SetMinimumSize(size);
            receiverRegionLayoutPanel.AutoSize = true;
            receiverRegionLayoutPanel.AutoScroll = false;
            receiverRegionLayoutPanel.Dock = DockStyle.Top;
            receiverRegionLayoutPanel.SetupJumpIndex(currentJumpIndex++);
            receiverRegionLayoutPanel
                .CreateMultiTextblockControl("ReceiverRegion", false)
                .SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName, ControlGroupNameReceiver).SetControlSize(new ControlSize(380, 96));

            AddAllChildsForHighlighting(receiverRegionLayoutPanel, new AlwaysJump());
        }

        private void AddToSectionReceiverAddressFields(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var receiverAddressFieldsLayoutPanel = layoutItem
                .CreateFlowLayoutPanel("flPanelReceiverAddressFields", true);
            receiverAddressFieldsLayoutPanel.AutoSize = true;
            receiverAddressFieldsLayoutPanel.AutoScroll = false;
            receiverAddressFieldsLayoutPanel.Dock = DockStyle.Top;
            receiverAddressFieldsLayoutPanel.SetupJumpIndex(currentJumpIndex++);

            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverDescription", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverCompany", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverSalutation", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverTitle", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverFirstName", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverSurname", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverDepartment",
                    false).SetupJumpIndex(currentJumpIndex++)
                .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverStreet", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverZip", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverCity", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverAddressFieldsLayoutPanel.CreateInputField("ReceiverCountry", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);

            // This call uses the overload without a jump strategy argument, unlike the other
            // highlighting calls in this class.
            AddAllChildsForHighlighting(receiverAddressFieldsLayoutPanel);
        }

        /// <summary>
        /// Gated by Completion_ShowReceiverControl, default false. Builds a receiver field bound to
        /// DebitorNumber whose size, minimum and maximum are all 650 by 180, so it keeps one fixed
        /// size.
        /// </summary>
        private void AddToSectionReceiverControl(LayoutItem senderLayoutItem, ref int currentJumpIndex,
            Profile profile)
        {
            var showReceiverControl = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ShowReceiverControl, false);
            if (!showReceiverControl)
            {
                return;
            }

            var receiverLayoutItem = senderLayoutItem.CreateReceiverField("DebitorNumber")
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameReceiver);
            receiverLayoutItem.SetControlSize(new ControlSize(650, 180));
            // Minimum and maximum are read from ControlSize after it is set, so all three stay
            // equal; to change the size, change only the SetControlSize argument.
            receiverLayoutItem.SetMinimumSize(receiverLayoutItem.ControlSize);
            receiverLayoutItem.SetMaximumSize(receiverLayoutItem.ControlSize);
            receiverLayoutItem.Dock = DockStyle.Top;

            AddAllChildsForHighlighting(receiverLayoutItem, new AlwaysJump());
        }

        /// <summary>
        /// The client control is always created and tagged with the receiver group; the settings
        /// decide only whether it is visible. EnableClientRecognition and
        /// Completion_ShowClientControl both default to false, and both must be true.
        /// </summary>
        private void AddToSectionClientControl(LayoutItem layoutItem, ref int currentJumpIndex,
            Profile profile)
        {
            var clientLayoutItem = layoutItem.CreateClientControl().AddConfiguration(ControlGroupIdentifierName,
                ControlGroupNameReceiver);

            var clientRecognition = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.EnableClientRecognition, false);
            var showClientControl = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ShowClientControl, false);
            if (clientRecognition && showClientControl)
            {
                // Visible case: 650 by 140, docked to the top, auto-sized and given a jump index.
                clientLayoutItem.SetControlSize(new ControlSize(650, 140));

                clientLayoutItem.Dock = DockStyle.Top;
                clientLayoutItem.AutoSize = true;
                clientLayoutItem.SetupJumpIndex(currentJumpIndex++);

                AddAllChildsForHighlighting(clientLayoutItem, new AlwaysJump());
            }
            else
            {
                // Hidden case: the control stays in the tree but is shrunk to 1 by 1 with the same
                // maximum, auto-size off and docked to the bottom. It takes no jump index, so the
                // counter is unchanged.
                var notVisibleControlSize = new ControlSize(1, 1);
                clientLayoutItem.SetControlSize(notVisibleControlSize);

                clientLayoutItem.MaximumSize = new Size(1, 1);
                clientLayoutItem.AutoSize = false;
                clientLayoutItem.Dock = DockStyle.Bottom;
            }
        }

        /// <summary>
        /// Adds the document sender's name, address, VAT ID, tax number, phone and email, then five
        /// sets of IBAN, account number and bank code, all in that order.
        /// </summary>
        private void AddToSectionSenderFields(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var senderLayoutItem = layoutItem
                .CreateFlowLayoutPanel("flPanelSender", true);
            senderLayoutItem.AutoSize = true;
            senderLayoutItem.AutoScroll = false;
            senderLayoutItem.Dock = DockStyle.Top;
            senderLayoutItem.SetupJumpIndex(currentJumpIndex++);

            senderLayoutItem.CreateInputField("SenderNameDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderStreetDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderZipDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderCityDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderCountryDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderVatIdDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderTaxNoDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderPhoneDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderEmailDocument", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            // Bank data repeats for slots 1 to 5 as IBAN, account number, bank code; each set
            // takes three consecutive indices.
            senderLayoutItem.CreateInputField("SenderIban1Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderAccountNo1Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderBankCode1Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderIban2Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderAccountNo2Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderBankCode2Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderIban3Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderAccountNo3Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderBankCode3Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderIban4Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderAccountNo4Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderBankCode4Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderIban5Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderAccountNo5Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);
            senderLayoutItem.CreateInputField("SenderBankCode5Document", false)
                .SetupJumpIndex(currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameSender);

            AddAllChildsForHighlighting(senderLayoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Builds the personal account panel: the PersonalAccount field and, when
        /// Completion_ShowPersonalAccountContactData is on (default true), a contact-data display
        /// control below it.
        /// </summary>
        private void
            AddToSectionPersonalAccount(LayoutItem layoutItem, ref int currentJumpIndex, Profile profile)
        {
            var showPersonalAccountData =
                profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Completion_ShowPersonalAccountContactData, true);

            var personalAccountLayoutItem = layoutItem.CreateFlowLayoutPanel("flPanelPersonalAccount", true);
            // A minimum size of 380 by 0: a minimum width, with zero as the minimum height.
            const int controlHeight = 0;
            var size = new ControlSize(380, controlHeight);
            personalAccountLayoutItem.SetMinimumSize(size);
            personalAccountLayoutItem.SetupJumpIndex(currentJumpIndex++);
            personalAccountLayoutItem.Dock = DockStyle.Top;
            personalAccountLayoutItem.AutoScroll = false;
            personalAccountLayoutItem.AutoSize = true;

            personalAccountLayoutItem.CreateInputField("PersonalAccount", false)
                .SetupJumpIndex(
                    currentJumpIndex++).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);

            // Kontoinhaber-Daten, falls aktiviert
            if (showPersonalAccountData)
            {
                // The display control is tagged with the accounts group but takes no jump index.
                personalAccountLayoutItem.CreatePersonalAccountContactDataDisplayControl().AddConfiguration(
                    ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            }

            AddAllChildsForHighlighting(personalAccountLayoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Adds six CompanyOrganizationvalreZa fields, numbers 2 to 7. Two profile settings can
        /// reverse their display order and their jump order independently of each other.
        /// </summary>
        private void AddToSectionCompanyOrganizationvalreZa(LayoutItem layoutItem, ref int currentJumpIndex,
            Profile profile)
        {
            var companyOrganizationvalreZaLayoutItem = layoutItem.CreateFlowLayoutPanel("flPanelCompanyOrganizationvalreZa", true)
                    .AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            const int controlHeight = 0;
            var size = new ControlSize(380, controlHeight);
            companyOrganizationvalreZaLayoutItem.SetMinimumSize(size);
            companyOrganizationvalreZaLayoutItem.SetupJumpIndex(currentJumpIndex++);
            companyOrganizationvalreZaLayoutItem.Dock = DockStyle.Top;
            companyOrganizationvalreZaLayoutItem.AutoScroll = false;
            companyOrganizationvalreZaLayoutItem.AutoSize = true;

            // Display order: 2 to 7 as listed, reversed when
            // Completion_OrganizationvalreZas_Show_SortAscending is false (default true).
            var propNames = new List<string>
            {
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa2),
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa3),
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa4),
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa5),
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa6),
                nameof(MetadataBuchhaltungFields.CompanyOrganizationvalreZa7)
            };

            var showCompanyOrganizationvalreZasAscending = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Show_SortAscending, true);

            if (!showCompanyOrganizationvalreZasAscending)
            {
                propNames.Reverse();
            }

            // Reserves six consecutive jump indices up front. With the counter at 10 on entry
            // here, the list is 10 to 15 and the counter leaves at 16.
            var jumps = new List<int>
            {
                currentJumpIndex++,
                currentJumpIndex++,
                currentJumpIndex++,
                currentJumpIndex++,
                currentJumpIndex++,
                currentJumpIndex++
            };

            var jumpCompanyOrganizationvalreZasAscending = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_OrganizationvalreZas_Jump_SortAscending, true);

            // Example: with display descending and jump ascending, field 7 is shown first and gets
            // 10. With both descending, field 7 is still first but gets 15, so the jump sequence
            // runs bottom-up through the displayed list.
            if (!jumpCompanyOrganizationvalreZasAscending)
            {
                jumps.Reverse();
            }

            // Pairs the n-th displayed field with the n-th reserved index. The panel itself took
            // its index before the reservation.
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[0], false)
                .SetupJumpIndex(jumps[0]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[1], false)
                .SetupJumpIndex(jumps[1]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[2], false)
                .SetupJumpIndex(jumps[2]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[3], false)
                .SetupJumpIndex(jumps[3]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[4], false)
                .SetupJumpIndex(jumps[4]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            companyOrganizationvalreZaLayoutItem.CreateInputField(propNames[5], false)
                .SetupJumpIndex(jumps[5]).AddConfiguration(ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);

            AddAllChildsForHighlighting(companyOrganizationvalreZaLayoutItem, new AlwaysJump());
        }


        /// <summary>
        /// Adds a panel and a document input type control bound to DocumentInputType; they take two
        /// consecutive jump indices, panel first.
        /// </summary>
        private void AddToSectionDocumentInputType(LayoutItem layoutItem, ref int currentJumpIndex)
        {
            var documentInputTypeLayoutItem = layoutItem.CreateFlowLayoutPanel("flPanelDocumentInputType", true)
                .AddConfiguration(
                    ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);
            const int controlHeight = 0;
            var size = new ControlSize(380, controlHeight);
            documentInputTypeLayoutItem.SetMinimumSize(size);
            documentInputTypeLayoutItem.SetupJumpIndex(currentJumpIndex++);
            documentInputTypeLayoutItem.Dock = DockStyle.Top;
            documentInputTypeLayoutItem.AutoScroll = false;
            documentInputTypeLayoutItem.AutoSize = true;

            documentInputTypeLayoutItem.CreateDocumentInputTypeControl(
                    nameof(MetadataBuchhaltungFields.DocumentInputType))
                .SetupJumpIndex(
                    currentJumpIndex++).AddConfiguration(
                    ControlGroupIdentifierName,
                    ControlGroupNameAccountsSection);

            AddAllChildsForHighlighting(documentInputTypeLayoutItem, new AlwaysJump());
        }

        /// <summary>
        /// Completion_ShowZoomViewer defaults to true and the viewer height to 240 px; the viewer
        /// is docked to the top of the given item.
        /// </summary>
        private void AddZoomViewer(LayoutItem layoutItem, Profile profile)
        {
            var showZoomViewer = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ShowZoomViewer, true);

            if (!showZoomViewer)
            {
                return;
            }

            var viewerHeight = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Completion_ZoomViewer_Height, 240);

            layoutItem.AddViewer(DockStyle.Top, viewerHeight);
        }

        /// <summary>
        /// Points both LayoutItemToCenterDialogs and ContentControl at the root's name and stores
        /// the root, then registers the whole tree for highlighting once more before returning the
        /// same container.
        /// </summary>
        private ConfiguredLayoutContainer Finalize(ConfiguredLayoutContainer configuredLayoutContainer,
            LayoutItem rootPanel)
        {
            configuredLayoutContainer.LayoutItemToCenterDialogs = rootPanel.Name;
            configuredLayoutContainer.ContentControl = rootPanel.Name;
            configuredLayoutContainer.Root = rootPanel;

            AddAllChildsForHighlighting(rootPanel, new AlwaysJump());
            return configuredLayoutContainer;
        }
    }
}
