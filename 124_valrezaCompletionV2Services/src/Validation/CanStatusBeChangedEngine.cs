/*
 * Decides whether a field's current validity state may be replaced by a newly computed one during
 * completion validation. CanBeChangedByValidation first honours a default-profile setting that
 * allows every overwrite. It then lets null and unchanged states through. Next it settles clashes
 * involving Copy or TrusteeCalculation sources, using a fixed per-field table of whether the
 * content may be validated by the user. Any case still open goes to ValidationStateChangeChecker.
 * The int overload looks the field up through IFieldService, and CanBeValidatedByUser asks the
 * same question with ValidityContainer.ValidatedByUser as the target.
 */
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.CompletionV2.Services.Validation
{
    /// <summary>
    /// Holds no state besides the profile service, so the answer depends on the arguments, the
    /// default profile's settings and the field table below.
    /// </summary>
    public class CanStatusBeChangedEngine : ICanStatusBeChangedEngine
    {
        /// <summary>
        /// Shared logger for the warning written when a field name falls to the default branch of
        /// the table.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CanStatusBeChangedEngine)); 

        /// <summary>
        /// Injected; consulted on every CanBeChangedByValidation call for the default profile's
        /// override setting.
        /// </summary>
        private readonly IProfileService _profileService;

        public CanStatusBeChangedEngine(IProfileService profileService)
        {
            _profileService = profileService;
        }

        /// <summary>
        /// Order of the checks matters: each early return wins over everything after it. So the
        /// profile override beats even a user-validated state, and the null check on
        /// currentValidityState comes before any use of its members.
        /// </summary>
        public bool CanBeChangedByValidation(Field field, ValidityContainer currentValidityState, ValidityContainer newValidatedState)
        {
            // Sonderprofil soll alle Status überschreibbar machen, auch alle Textfelder, also auch mit Status ValidatedByUser
            if (_profileService.GetDefaultProfile().GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Overwrite_UserResultByValidation, false))
            {
                // The setting is read with a default of false, so a profile without it keeps the
                // normal rules below.
                return true;
            }

            if (currentValidityState == null) return true; // sei unverändert fehlerhaft oder erste Validierung
            if (currentValidityState == newValidatedState) return true; // sei unverändert fehlerhaft oder erste Validierung
            
            // Kopierspur soll Text überschreiben dürfen, und ich soll solange es möglich ist, mit Teurechner überschreiben dürfen, aber wenn es keine Inhaltskopie gibt, hat die immer vorrang
            if (!(newValidatedState.Source != ValiditySource.Copy && currentValidityState.Source != ValiditySource.Copy)  ||
                newValidatedState.Source == ValiditySource.TrusteeCalculation || currentValidityState.Source == ValiditySource.TrusteeCalculation)
            {
                // Reached when either state's source is Copy or either is TrusteeCalculation; the
                // negated conjunction above reads as "new or current is Copy". The field's table
                // entry then decides which side wins.
                var userCopyCanOverwrite = CanFieldContentBeValidatedByUser(field);
                // For fields whose content may not be user-validated, an incoming Copy is refused
                // and any other incoming state replaces a current Copy. Clashes involving only
                // TrusteeCalculation fall through to the checker.
                if (!userCopyCanOverwrite)
                {
                    if (newValidatedState.Source == ValiditySource.Copy)
                    {
                        // Example: Discount maps to false; a current Ocr state with an incoming
                        // Copy is refused here.
                        return false;
                    }

                    // Example: Quantity maps to false; a current Copy with an incoming Ocr state
                    // passes the Copy check above and is allowed here.
                    if (currentValidityState.Source == ValiditySource.Copy)
                    {
                        return true;
                    }
                }
                else
                {
                    // Copy and trustee priority applies when the field is text, the current state
                    // lacks the FlexContent flag, or the current state is not wrong. A wrong
                    // FlexContent state on a non-text field skips straight to the checker.
                    if ((field.IsTextType() || !currentValidityState.MatchingValidity.HasFlag(MatchingValidity.FlexContent)) ||
                        currentValidityState.IsWrong() == false)
                    {
                        // An incoming Copy or TrusteeCalculation wins, and it is tested before the
                        // current source, so Copy over Copy is allowed.
                        if (newValidatedState.Source == ValiditySource.Copy || newValidatedState.Source == ValiditySource.TrusteeCalculation)
                        {
                            return true;
                        }

                        // Reached only when the incoming source is neither; a current Copy or
                        // TrusteeCalculation is then kept. Example: InvoiceNumber maps to true, so
                        // a current TrusteeCalculation state that is not wrong refuses an incoming
                        // Ocr state here.
                        if (currentValidityState.Source == ValiditySource.Copy || currentValidityState.Source == ValiditySource.TrusteeCalculation)
                        {
                            return false;
                        }
                    }
                }
            }

            // Every case not decided above, including states where neither source is Copy or
            // TrusteeCalculation, is judged by a new ValidationStateChangeChecker. The checker has
            // no instance fields, so creating one per call only costs an allocation.
            var stateChangeChecker = new ValidationStateChangeChecker();
            return stateChangeChecker.CanChangeStateAndValue(currentValidityState, newValidatedState, field);
        }

        public bool CanBeValidatedByUser(Field field, ValidityContainer currentValidityState)
        {
            // Asks whether a user confirmation may replace the current state, running the full
            // rule set including the profile override.
            return CanBeChangedByValidation(field, currentValidityState, ValidityContainer.ValidatedByUser);  
        }

        /// <summary>
        /// Convenience overload for callers holding only an id. IFieldService is resolved from the
        /// Ninject kernel on each call, and the returned field is passed on as is.
        /// </summary>
        public bool CanBeChangedByValidation(int fieldId, ValidityContainer currentValidityState, ValidityContainer newValidatedState)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetField(fieldId);
            return CanBeChangedByValidation(field, currentValidityState, newValidatedState);
        }

        private bool CanFieldContentBeValidatedByUser(Field field)
        {
            // Derives the value-list flag from field.ValueListIds, which must not be null because
            // Any() is called on it.
            return CanFieldContentBeValidatedByUser(field.InternalName, field.ValueListIds.Any());
        }

        /// <summary>
        /// Maps a field's internal name to whether its content may be validated by the user. In
        /// CanBeChangedByValidation, true lets an incoming Copy or TrusteeCalculation state win,
        /// and false makes an incoming Copy lose.
        /// </summary>
        public bool CanFieldContentBeValidatedByUser(string fieldInternalName, bool isValueList = false)
        {
            switch (fieldInternalName)
            {
                // Cases are grouped by return value; a name listed in no case reaches the default
                // branch, so a new field name must be added to the group whose answer it needs.
                case FieldInternalName.BookingCode:
                case FieldInternalName.IsWage:
                case FieldInternalName.ArticleNo:
                case FieldInternalName.ArticleNo2:
                case FieldInternalName.ArticleNo3:
                case FieldInternalName.Description:
                case FieldInternalName.Unit:
                case FieldInternalName.PackageUnit:
                case FieldInternalName.InternalInvoiceDate:
                case FieldInternalName.InternalInvoiceNumber:
                case FieldInternalName.PostingText:
                case FieldInternalName.PostingText2:
                case FieldInternalName.TaxRateKey:
                case FieldInternalName.TaxRateKey1:
                case FieldInternalName.TaxRateKey2:
                case FieldInternalName.TaxRateKey3:
                case FieldInternalName.DebitAndCreditSign:
                    return true;
                // Line-item amounts, prices, discounts, charges, rates and weights return false,
                // so an incoming Copy never replaces their state and a current Copy gives way to
                // any other result.
                case FieldInternalName.TotalPrice:
                case FieldInternalName.TotalPriceGross:
                case FieldInternalName.UnitPrice:
                case FieldInternalName.Quantity:
                case FieldInternalName.UnitPriceNetDiscount1:
                case FieldInternalName.Discount:
                case FieldInternalName.Discount2:
                case FieldInternalName.Discount3:
                case FieldInternalName.Discount4:
                case FieldInternalName.DiscountRate:
                case FieldInternalName.AdditionalCharge1:
                case FieldInternalName.AdditionalCharge2:
                case FieldInternalName.AdditionalCharge3:
                case FieldInternalName.AdditionalCharge4:
                case FieldInternalName.ExchangeRate:
                case FieldInternalName.TotalPriceNetCalculated:
                case FieldInternalName.UnitPriceNetCalculated:
                case FieldInternalName.UnitPriceNetBeforeDiscount:
                case FieldInternalName.TotalPriceGrossBeforeDiscount:
                case FieldInternalName.TotalPriceNetBeforeDiscount:
                case FieldInternalName.AvisPositionGrossBeforeCashDiscount:
                case FieldInternalName.AvisPositionCashDiscount:
                case FieldInternalName.AvisPositionDelkredere:
                case FieldInternalName.AvisPositionGrossAfterCashDiscount:
                case FieldInternalName.TaxRate:
                case FieldInternalName.OrderPositionNumber:
                case FieldInternalName.OrderPositionData:
                case FieldInternalName.NetWeight:
                case FieldInternalName.GrossWeight:
                    return false;
                // Document-level totals are false as well, while the total weights just below are
                // true, unlike the per-line NetWeight and GrossWeight above.
                case FieldInternalName.Net:
                case FieldInternalName.Net2:
                case FieldInternalName.Net3:
                case FieldInternalName.NetTotal:
                case FieldInternalName.VAT:
                case FieldInternalName.VAT2:
                case FieldInternalName.VAT3:
                case FieldInternalName.VatTotal:
                case FieldInternalName.Gross:
                case FieldInternalName.DiscountTotal:
                case FieldInternalName.AdditionalChargeTotal:
                case FieldInternalName.UsedPartsTax:
                case FieldInternalName.CostOfLabour:
                case FieldInternalName.CostOfMaterial:
                case FieldInternalName.CostOfPainting:
                case FieldInternalName.GoodWillTotal:
                case FieldInternalName.Expenses:
                case FieldInternalName.NFAGross:
                case FieldInternalName.NFAVatTotal:
                case FieldInternalName.NFANetTotal:
                case FieldInternalName.CostOfAdditionalCosts:
                case FieldInternalName.HouseholdServiceAmount:
                case FieldInternalName.PostingGross:
                case FieldInternalName.PostingNet:
                case FieldInternalName.PackagingAndShipping:
                case FieldInternalName.InvoiceValueOfGoods:
                case FieldInternalName.TotalAvisGrossBeforeCashDiscount:
                case FieldInternalName.TotalAvisPositionCashDiscount:
                case FieldInternalName.TotalAvisGrossAfterCashDiscount:
                    return false;
                case FieldInternalName.NetTotalWeight:
                case FieldInternalName.GrossTotalWeight:
                    return true;
                // The OK flags return false, although their reference numbers below
                // (DeliveryNoteNumber, OrderNo, JobNumber) return true.
                case FieldInternalName.DeliveryNoteNumberOK:
                case FieldInternalName.OrderNoOK:
                case FieldInternalName.JobNumberOK:
                    return false;
                case FieldInternalName.TransportEquipment:
                case FieldInternalName.JobNumber:
                case FieldInternalName.JobReference1:
                case FieldInternalName.JobReference2:
                case FieldInternalName.JobReference3:
                case FieldInternalName.MainJobNumber1:
                case FieldInternalName.MainJobNumber2:
                case FieldInternalName.MainJobNumber3:
                case FieldInternalName.DeliveryNoteNumber:
                case FieldInternalName.OrderNo:
                case FieldInternalName.Servicecode:
                case FieldInternalName.JobPositionId:
                case FieldInternalName.OrderPositionId:
                case FieldInternalName.DeliveryCheckPositionId:
                    return true;
                // Factual and formal check status and text are true, but delivery, order and
                // job-number check status and text below are false.
                case FieldInternalName.FactualCheckStatus:
                case FieldInternalName.FactualCheckText:
                case FieldInternalName.FormalCheckStatus:
                case FieldInternalName.FormalCheckText:
                    return true;
                case FieldInternalName.DeliveryCheckText:
                case FieldInternalName.OrderCheckText:
                case FieldInternalName.JobNumberCheckText:
                case FieldInternalName.DeliveryCheckStatus:
                case FieldInternalName.OrderCheckStatus:
                case FieldInternalName.JobNumberCheckStatus:
                    return false;
                // Header, accounting, payment, workflow and user-defined fields return true.
                case FieldInternalName.LicensePlateNo:
                case FieldInternalName.CarManufacturer:
                case FieldInternalName.ReceiptDate:
                case FieldInternalName.SenderOfGoods:
                case FieldInternalName.ReceiverOfGoods:
                case FieldInternalName.ReceiverOfInvoice:
                case FieldInternalName.Mileage:
                case FieldInternalName.InvoiceDate:
                case FieldInternalName.InvoiceNumber:
                case FieldInternalName.DocumentDate:
                case FieldInternalName.DocumentNumber:
                case FieldInternalName.SubDoctype:
                case FieldInternalName.Doctype:
                case FieldInternalName.ServiceDate:
                case FieldInternalName.ServiceDateEnd:
                case FieldInternalName.ServicePeriod:
                case FieldInternalName.FirstLicensingDate:
                case FieldInternalName.ReleaseNumber:
                case FieldInternalName.VIN:
                case FieldInternalName.Category:
                case FieldInternalName.SupplierRefId:
                case FieldInternalName.DebitorNumber:
                case FieldInternalName.ExternalClientNumber:
                case FieldInternalName.CompanyOrganizationvalreZa3:
                case FieldInternalName.ContactAtReceiver:
                case FieldInternalName.ContactAtSender:
                case FieldInternalName.WageCategory:
                case FieldInternalName.TimeBase:
                case FieldInternalName.TimeBasePaint:
                case FieldInternalName.PostingAccount:
                case FieldInternalName.AddCostCategory:
                case FieldInternalName.ImpersonalAccount:
                case FieldInternalName.PaymentCDiscount1Percent:
                case FieldInternalName.PaymentCDiscount1ToDate:
                case FieldInternalName.PaymentCDiscount2Percent:
                case FieldInternalName.PaymentCDiscount2ToDate:
                case FieldInternalName.PaymentCDiscount3Percent:
                case FieldInternalName.PaymentCDiscount3ToDate:
                case FieldInternalName.PaymentConditionDocument:
                case FieldInternalName.PaymentDueDate:
                case FieldInternalName.PaymentValueDate:
                case FieldInternalName.CurrencyUnit:
                case FieldInternalName.CurrencyUnitCalculated:
                case FieldInternalName.CostCentre:
                case FieldInternalName.CostCentre2:
                case FieldInternalName.CostObject:
                case FieldInternalName.CostType:
                case FieldInternalName.AccountingAttribute1:
                case FieldInternalName.AccountingAttribute2:
                case FieldInternalName.AccountingAttribute3:
                case FieldInternalName.AccountingPeriod:
                case FieldInternalName.Project:
                case FieldInternalName.ObjectNumber:
                case FieldInternalName.AreaCode:
                case FieldInternalName.AccountingArea:
                case FieldInternalName.Tenant:
                case FieldInternalName.Owner:
                case FieldInternalName.RentalUnit:
                case FieldInternalName.AssignedUser:
                case FieldInternalName.TotalDiscountRate:
                case FieldInternalName.JalretorWorkflowStep1User:
                case FieldInternalName.JalretorWorkflowStep2User:
                case FieldInternalName.JalretorWorkflowStep3User:
                case FieldInternalName.WorkflowStep1User:
                case FieldInternalName.WorkflowStep1Comment:
                case FieldInternalName.WorkflowStep1State:
                case FieldInternalName.WorkflowStep2User:
                case FieldInternalName.WorkflowStep2Comment:
                case FieldInternalName.WorkflowStep2State:
                case FieldInternalName.WorkflowStep3User:
                case FieldInternalName.WorkflowStep3Comment:
                case FieldInternalName.WorkflowStep3State:
                case FieldInternalName.WorkflowStep4User:
                case FieldInternalName.WorkflowStep4Comment:
                case FieldInternalName.WorkflowStep4State:
                case FieldInternalName.WorkflowStep5User:
                case FieldInternalName.WorkflowStep5Comment:
                case FieldInternalName.WorkflowStep5State:
                case FieldInternalName.ActivityNumber:
                case FieldInternalName.UserDefined1:
                case FieldInternalName.UserDefined2:
                case FieldInternalName.UserDefined3:
                case FieldInternalName.UserDefined4:
                case FieldInternalName.UserDefined5:
                case FieldInternalName.UserDefined6:
                case FieldInternalName.UserDefined7:
                case FieldInternalName.UserDefined8:
                case FieldInternalName.UserDefined9:
                case FieldInternalName.UserDefined10:
                case FieldInternalName.UserDefined11:
                case FieldInternalName.UserDefined12:
                case FieldInternalName.UserDefined13:
                case FieldInternalName.UserDefined14:
                case FieldInternalName.UserDefined15:
                case FieldInternalName.UserDefined16:
                case FieldInternalName.UserDefined17:
                case FieldInternalName.UserDefined18:
                case FieldInternalName.UserDefined19:
                case FieldInternalName.UserDefined20:
                case FieldInternalName.UserDefined21:
                case FieldInternalName.UserDefined22:
                case FieldInternalName.UserDefined23:
                case FieldInternalName.UserDefined24:
                case FieldInternalName.UserDefined25:
                case FieldInternalName.PostingComment1:
                case FieldInternalName.PostingComment2:
                case FieldInternalName.PostingComment3:
                case FieldInternalName.Custom:
                    return true;
                default:
                    // Unlisted names are classified by InternalNameFieldMapper. The factual-check
                    // test runs first, so a name matching both mapper tests returns false.
                    if (InternalNameFieldMapper.IsFactualCheckField(fieldInternalName))
                    {
                        return false;
                    }
                    if (InternalNameFieldMapper.IsReceiverField(fieldInternalName))
                    {
                        return true;
                    }

                    // paranoide Backup-Lösung an einer Stelle, wo hoffentlich gar kein Fehler sein sollte, aber falls doch, sollte nichts von TT überschrieben werden
                    var result = true;
                    // Anything else defaults to true and logs a warning naming the field, so
                    // unknown fields behave like user-validatable ones.
                    var message = $"CanStatusBeChangedEngine: Für {fieldInternalName} wird der Defaultwert : {result} verwendet!";
                    _log.WarnFormat(message);
                    return result;
            }
        }
    }
}
