/*
 * Supplies the headline controls of the training statistics with chart colors, sender number text,
 * a way to rename a sender group, and tooltips for senders and sender groups. The constructor
 * reads three colors from the current layout container, and UpdateColorPalette later writes them
 * into palette entries 0 and 1. The text and tooltip methods look up clients and suppliers through
 * ServiceFactory. The profile setting AddressesShowExternalNumber2 decides whether a second
 * external number is appended after a slash. Renaming resolves its services from the Ninject
 * kernel and writes the new name to the supplier, the statistic table and the statistic queue, in
 * that order.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.Doctypes;
using DevExpress.XtraCharts;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.Entities.Statistic;
using Ninject;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    public class TrainingHeadlineBase : ControlBaseWithServices
    {
        /// <summary>
        /// These initial colors are defaults only; the constructor replaces all three with colors
        /// from the layout.
        /// </summary>
        private readonly Color _foreColor4GoodText = Color.Green;
        private readonly Color _foreColor4WrongText = Color.Red;
        private readonly Color _color4NotRecognizedTrainingStatistik = Color.Silver;

        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingHeadlineBase));

        #region CTor

        public TrainingHeadlineBase()
            : base()
        {
            // The current layout container must be a LayoutContainerBase, or the cast fails and
            // the control cannot be built.
            this._foreColor4WrongText = ((LayoutContainerBase)LayoutContainer.CurrentLayoutContainer).Training_Red;
            this._foreColor4GoodText = ((LayoutContainerBase)LayoutContainer.CurrentLayoutContainer).Training_Green;
            this._color4NotRecognizedTrainingStatistik = ((LayoutContainerBase)LayoutContainer.CurrentLayoutContainer).Training_Gray;
        }
        #endregion

        protected void UpdateColorPalette(ChartControl chartControl)
        {   
            // The palette is looked up by the chart's palette name, so UpdateColorPalette(Palette)
            // edits the palette object the chart uses.
            Palette palette = chartControl.PaletteRepository[chartControl.PaletteName];   
            this.UpdateColorPalette(palette);
        }

        /// <summary>
        /// The palette must have at least two entries. Entry 0 gets the not-recognized gray and
        /// entry 1 the good green. Color and Color2 are set to the same value, so any gradient
        /// between them shows one solid color.
        /// </summary>
        protected void UpdateColorPalette(Palette palette)
        {
            PaletteEntry entry1 = palette[0];
            entry1.Color = this._color4NotRecognizedTrainingStatistik;
            entry1.Color2 = this._color4NotRecognizedTrainingStatistik;

            PaletteEntry entry2 = palette[1];
            entry2.Color = this._foreColor4GoodText;
            entry2.Color2 = this._foreColor4GoodText;
        }

        /// <summary>
        /// Builds the text for a row's number column. A Sender starts from the supplier number and
        /// may get "/" plus the second number, e.g. "4711" and "A12" give "4711/A12". A SenderGroup
        /// gets the translated group label, which is replaced by a member list only on the PC
        /// matched by DebugTools. Any other address type returns the supplier number unchanged. For
        /// both sender types, profile must not be null.
        /// </summary>
        protected string UpdateSenderNumberText(StatisticMonitorResult statisticMonitorResult, Supplier supplier, Learning.Domain.Entities.Profiles.Profile profile)
        {
            // A null supplier or a null supplier number starts the text as an empty string.
            string number = supplier?.CustomerSupplierNumber ?? "";
            if (statisticMonitorResult.AddressType == AddressType.Sender)
            {
                // Wir versuchen im 2 Nummernmodus die externe 2.Nummer zu finden, welche hinter das "/" muss...
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false))
                {
                    if (supplier != null)
                    {
                        // A supplier with ClientId of zero or less skips the client lookup and
                        // keeps the plain number.
                        if (supplier.ClientId > 0)
                        {
                            IClientService clientService = ServiceFactory.Get<IClientService>();
                            Client client = clientService.Get(supplier.ClientId);
                            var extNumber2 = AssignedSenderControlV2.GetAddressNumber2(client, supplier, ServiceFactory);
                            if (string.IsNullOrEmpty(extNumber2))
                            {
                                // An empty second number is logged, and the number is kept without
                                // a slash.
                                _log.Warn("Profile.AddressesShowExternalNumber2=true but AddressNumber2 is empty for " + supplier.FullName);
                            }
                            else
                            {
                                number = number + "/" + extNumber2;
                            }
                        }
                    }
                }
            }
            else if (statisticMonitorResult.AddressType == AddressType.SenderGroup)
            {
                // The group label replaces the supplier number. "Diverse" is the text passed as
                // the default.
                number = TranslationService.Translate(TranslationKeys.Absendergruppe, "Diverse");
                // für den Test zeigen wir die enthaltenen Absender bereits in der Übersicht an, siehe...
                if (supplier != null)
                {
                    if (supplier.IsSenderGroup)
                    {
                        // The member list below is built only when DebugTools.IsCurrentPc matches.
                        // On every other machine the label stays.
                        if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Development_KW))
                        {
                            var showExternalNumber2 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
                            var supplierService = ServiceFactory.Get<ISupplierService>();
                            var senderList = new List<string>();
                            // Members are sorted by customer supplier number, so the list and its
                            // truncation come out in a stable order.
                            var suppliers = supplierService.GetSuppliersBySenderGroup(supplier.Id, true).OrderBy(x => x.CustomerSupplierNumber).ToList();
                            if (showExternalNumber2)
                            {
                                // Wir beziehen die externe 2.Nummer ein...
                                IClientService clientService = ServiceFactory.Get<IClientService>();
                                foreach (var sup in suppliers)
                                {
                                    var client = clientService.Get(sup.ClientId);
                                    var extNumber2 = AssignedSenderControlV2.GetAddressNumber2(client, sup, ServiceFactory);
                                    if (string.IsNullOrEmpty(extNumber2))
                                    {
                                        _log.Warn("Profile.AddressesShowExternalNumber2=true but AddressNumber2 is empty for " + sup.FullName);
                                        // When the second number is missing, the member is listed
                                        // by its first number alone, and a null number becomes "".
                                        senderList.Add(sup.CustomerSupplierNumber ?? "");
                                    }
                                    else
                                    {
                                        senderList.Add(sup.CustomerSupplierNumber + "/" + extNumber2);
                                    }
                                }
                            }
                            else
                            {
                                foreach (var sup in suppliers)
                                {
                                    // wir zeigen nur die 1.Nummer
                                    senderList.Add(sup.CustomerSupplierNumber);
                                }
                            }
                            // Distinct drops repeated entries, e.g. two members that both yield
                            // "4711" appear once.
                            var senderList2 = senderList.Distinct().ToList();
                            // With no members, the group label from above is returned.
                            if (senderList2.Count >= 1)
                            {
                                var senderListAll = string.Join(", ", senderList2);
                                // wir geben maximal 35 Zeichen aus...
                                if (senderListAll.Length < 35)
                                {
                                    number = senderListAll;
                                }
                                else
                                {
                                    number = senderListAll.Substring(0, 33) + "...";
                                }
                            }
                        }
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Lets the user rename a sender group from an input box. A null result or supplier, a
        /// supplier that is not a group, or a blank or unchanged name writes nothing. Any exception
        /// is passed to HandleException with false instead of being thrown.
        /// </summary>
        protected void UpdateSenderGroupName(StatisticMonitorResult statisticMonitorResult)
        {
            try
            {
                var supplier = statisticMonitorResult?.Supplier;
                if (supplier == null)
                {
                    return;
                }
                if (supplier.IsSenderGroup)
                {
                    var translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    var title = translator.Translate(TranslationKeys.Bitte_Namen_eingeben) + ":";
                    var name = InputBox.ShowDialog(supplier.Name, title, string.Empty, true, false, false);
                    // The name is stored only when it is not blank and differs from the current
                    // one.
                    if (!string.IsNullOrWhiteSpace(name) && supplier.Name != name)
                    {
                        // The in-memory supplier and the statistic result get the new name before
                        // anything is persisted. If a later step throws, these objects keep the
                        // new name.
                        supplier.Name = name;
                        statisticMonitorResult.Name = name;
                        // 1.Supplier updaten
                        var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                        supplierService.UpdateSupplier(supplier);
                        //2.Statistik Tabelle updaten
                        var supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
                        supplierStatisticService.InsertOrUpdateSupplierMonitorResult(statisticMonitorResult, false);
                        // 3. Statistik Cache updaten...
                        var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                        // Queues an Edit action for the statistic cache, keyed by the row's
                        // number, client and profile.
                        statisticService.InsertStatisticServiceQueueForSupplierStatistic(statisticMonitorResult.Number, statisticMonitorResult.ClientId, statisticMonitorResult.ProfileId, ActionType.Edit);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// A row with ClientId above zero gets the number (and the second number if the setting is
        /// on), the translated client label, and the client's external number and name. If the
        /// address is found, its long address form follows on a new line. A row with no client gets
        /// the number followed by the translated Global label in parentheses.
        /// </summary>
        protected string CreateSenderToolTip(StatisticMonitorResult statisticMonitorResult)
        {
            var toolTip = "";
            if (statisticMonitorResult.ClientId > 0)
            {
                var clientService = ServiceFactory.Get<IClientService>();
                var client = clientService.Get(statisticMonitorResult.ClientId);
                if (client == null)
                {
                    // A miss is taken as a stale client cache. The cache is reloaded once and the
                    // client is fetched again. If it is still missing, only the number is shown.
                    clientService.InitCache(true);
                    client = clientService.Get(statisticMonitorResult.ClientId);
                    if (client == null)
                        return toolTip + statisticMonitorResult.Number;
                }
                // The setting is read from the profile chosen on WorkingObject, not from a profile
                // passed in.
                var showExternalNumber2 = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
                if (showExternalNumber2)
                {
                    string number2 = AssignedSenderControlV2.GetAddressNumber2(client, statisticMonitorResult.Supplier, this.ServiceFactory);
                    // An empty second number is shown as "--", e.g. "4711/--".
                    if (string.IsNullOrEmpty(number2))
                        number2 = "--";
                    toolTip = statisticMonitorResult.Number + "/" + number2
                        + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant) + " " + client.ExternalNumber + " " + client.Name;
                }
                else
                {
                    toolTip = statisticMonitorResult.Number + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant) + " " + client.ExternalNumber + " " + client.Name;
                }
                try
                {
                    var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                    // The address is looked up by the row's number as an incoming Sender, for the
                    // row's client and profile.
                    var address = addressService.GetAddressByExternalNumber(statisticMonitorResult.Number, AddressType.Sender, DocumentInputType.Incoming, statisticMonitorResult.ClientId, statisticMonitorResult.ProfileId);
                    if (address != null)
                    {
                        var shortAddress = address.ToLongAddressString();
                        toolTip = toolTip + Environment.NewLine + shortAddress;
                    }
                }
                catch (Exception ex)
                {
                    // A failed address lookup is only logged, and the tooltip is returned without
                    // the address line.
                    _log.Error(ex);
                }
            }
            else
            {
                toolTip = string.Format("{0} (" + TranslationService.Translate(TranslationKeys.Global) + ")", statisticMonitorResult.Number);
            }
            return toolTip;
        }

        /// <summary>
        /// Builds a multi-line tooltip: a header with the group name, then one line per member.
        /// tooltipAutoPopDelay is always set. It is 10000 ms for up to 10 members and grows by 500
        /// ms for each member beyond that, e.g. 14 members give 10000 + 4 * 500 = 12000.
        /// </summary>
        protected string CreateSenderGroupToolTip(StatisticMonitorResult statisticMonitorResult, out int tooltipAutoPopDelay)
        {
            var toolTip = "";
            var supplierService = this.ServiceFactory.Get<ISupplierService>();
            var suppliers = supplierService.GetSuppliersInGroup(statisticMonitorResult.SupplierId).OrderBy(s => s.CustomerSupplierNumber).ToList();
            if (suppliers.Count > 10)
            {
                // Bei vielen Einträgen brauchen wir auch eine höhere Anzeigedauer für die Tooltips...
                tooltipAutoPopDelay = 10000 + (suppliers.Count - 10) * 500;
            }
            else
                tooltipAutoPopDelay = 10000;
            var showExternalNumber2 = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
            var clientService = this.ServiceFactory.Get<IClientService>();
            var senderGroupContent = new StringBuilder();
            var title = TranslationService.Translate(TranslationKeys.Absendergruppe, "Diverse");
            // The header is the translated group label, then the result's name and a colon.
            senderGroupContent.AppendLine(title + " " + statisticMonitorResult.Name + ":");
            foreach (var supplier in suppliers)
            {
                var client = clientService.Get(supplier.ClientId);
                // A member whose client is not found is listed by its number alone.
                if (client != null)
                {
                    if (showExternalNumber2)
                    {
                        string number2ByClient = AssignedSenderControlV2.GetAddressNumber2(client, supplier, this.ServiceFactory);
                        if (string.IsNullOrEmpty(number2ByClient))
                            number2ByClient = "--";
                        var line = supplier.CustomerSupplierNumber + "/" + number2ByClient + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant, "bei Mandant") + " " + client.ExternalNumber + " " + client.Name + ")";
                        senderGroupContent.AppendLine(line);
                    }
                    else
                    {
                        var line = supplier.CustomerSupplierNumber + " (" + TranslationService.Translate(TranslationKeys.Bei_Mandant, "bei Mandant") + " " + client.ExternalNumber + " " + client.Name + ")";
                        senderGroupContent.AppendLine(line);
                    }
                }
                else
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absender muss zu einem Mandanten gehören!");
                    senderGroupContent.AppendLine(supplier.CustomerSupplierNumber);
                }
            }
            // Because AppendLine is used, the text ends with a line break.
            toolTip = senderGroupContent.ToString();
            return toolTip;
        }

    }
}
