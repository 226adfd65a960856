/*
 * Computes an accounting booking-period date from a document's service date, invoice date and
 * profile settings, and writes it into the accounting-period field. The entry points for
 * RecognitionDocument and DocumentContainer get the profile's relevant fields through the IoC
 * kernel. They find the date fields by internal name, read their values as nullable dates and pass
 * them to the overload that reads the client-specific or global custom settings. That overload
 * hands the chosen flags to the pure date rule, which picks the service or the invoice date and
 * can move the result to the last day of an earlier service month. Exceptions in the
 * document-level methods and in the month adjustment are logged, not rethrown.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Buchhaltung
{
    public static class BookingPeriodHelper
    {
        /// <summary>
        /// A single logger is shared by every overload in this static class, including the pure
        /// date calculations.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingPeriodHelper));

        /// <summary>
        /// Resolves the profile service on each call and looks up the profile's relevant fields,
        /// then hands them to the public three-argument overload for recognition documents.
        /// </summary>
        public static void AdjustBookingPeriod(RecognitionDocument document, Profile profile)
        {
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

            AdjustBookingPeriod(document, profile, relevantFieldsForProfile);
        }

        /// <summary>
        /// Does the same lookup as the recognition-document entry point, but dispatches to the
        /// private container overload.
        /// </summary>
        public static void AdjustBookingPeriod(DocumentContainer document, Profile profile)
        {
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);

            AdjustBookingPeriod(document, profile, relevantFieldsForProfile);
        }

        /// <summary>
        /// Unlike the recognition-document variant, a missing required field skips the update
        /// silently with no warning. The client id passed on is -1, so no client is looked up and
        /// clientNummer stays empty when the settings are read.
        /// </summary>
        private static void AdjustBookingPeriod(DocumentContainer document, Profile profile, List<Field> relevantFieldsForProfile)
        {
            try
            {
                Field serviceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDate");
                Field servicedateEndField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDateEnd");
                Field invoiceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "InvoiceDate");
                Field accountingPeriodField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "AccountingPeriod");

                // The non-short-circuit & gives the same result as && here. ServiceDateEnd is
                // optional and is not checked.
                if (serviceDateField != null & invoiceDateField != null & accountingPeriodField != null)
                {
                    DocumentField serviceDate = document.GetOrCreateDocumentField(serviceDateField);
                    DocumentField servicedateEnd = servicedateEndField != null ? document.GetOrCreateDocumentField(servicedateEndField) : null;
                    DocumentField invoiceDate = document.GetOrCreateDocumentField(invoiceDateField);

                    // The "as DateTime?" cast yields null whenever the stored value is not a
                    // DateTime, so a non-date value counts as a missing date.
                    DateTime? buchungsdatum = AdjustBookingPeriod(profile, serviceDate.InternalValue as DateTime?, invoiceDate.InternalValue as DateTime?, -1, servicedateEnd?.InternalValue as DateTime?);

                    DocumentField buchungsperiode = document.GetOrCreateDocumentField(accountingPeriodField);
                    // With a null result the accounting-period field keeps whatever value it
                    // already had.
                    if (buchungsdatum != null)
                    {
                        Kernel.Instance.Get<ILogService>().WriteLog(document, $"Set {accountingPeriodField} to {buchungsdatum}");

                        // The field receives both its display text and its typed value. The text
                        // is the short date string in the current culture.
                        buchungsperiode.Set(buchungsdatum.Value.ToShortDateString(), buchungsdatum);
                        buchungsperiode.RecognitionSource = CaptureThis.Common.Recognition.RecognitionSource.InputScreen;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns early, with a warning, for each of the three required fields that is missing.
        /// ServiceDateEnd is read with GetFinalResult rather than GetOrCreateFinalResult, so
        /// servicedateEnd may be null, which the ?. below handles.
        /// </summary>
        public static void AdjustBookingPeriod(RecognitionDocument document, Profile profile, List<Field> relevantFieldsForProfile)
        {
            try
            {
                Field serviceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDate");
                Field servicedateEndField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDateEnd");
                Field invoiceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "InvoiceDate");
                Field accountingPeriodField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "AccountingPeriod");

                if (serviceDateField == null)
                {
                    _log.WarnFormat("Feld für das Leistungsdatum nicht vorhanden!");
                    return;
                }

                if (invoiceDateField == null)
                {
                    _log.WarnFormat("Feld für das Rechnungsdatum nicht vorhanden!");
                    return;
                }

                if (accountingPeriodField == null)
                {
                    _log.WarnFormat("Feld für die Buchungsperiode nicht vorhanden!");
                    return;
                }

                RecognitionResult serviceDate = document.GetOrCreateFinalResult(serviceDateField);
                RecognitionResult servicedateEnd = servicedateEndField != null ? document.GetFinalResult(servicedateEndField) : null;
                RecognitionResult invoiceDate = document.GetOrCreateFinalResult(invoiceDateField);

                // The document's ClientId is passed on, so the client's external number can select
                // client-specific settings.
                DateTime? buchungsperiode = AdjustBookingPeriod(profile, serviceDate.InternalValue as DateTime?, invoiceDate.InternalValue as DateTime?, document.ClientId, servicedateEnd?.InternalValue as DateTime?);

                RecognitionResult buchungsperiodeField = document.GetOrCreateFinalResult(accountingPeriodField);
                if (buchungsperiode != null)
                {
                    Kernel.Instance.Get<ILogService>().WriteLog(document, $"Set {accountingPeriodField} to {buchungsperiode}");

                    buchungsperiodeField.Set(buchungsperiode.Value.ToShortDateString(), buchungsperiode);
                    buchungsperiodeField.RecognitionSource = CaptureThis.Common.Recognition.RecognitionSource.InputScreen;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the per-client or global profile settings and turns them into a period. The result
        /// is null when the selected date is missing. With the service-date-end setting on, a given
        /// service-date end decides the period in place of the service date.
        /// </summary>
        public static DateTime? AdjustBookingPeriod(Profile profile, DateTime? serviceDate, DateTime? invoiceDate, int clientId, DateTime? serviceDateEnd = null)
        {
            // clientNummer stays empty when clientId is zero or negative, or when no client is
            // found, and is passed to the settings lookups in that form.
            string clientNummer = "";
            if (clientId > 0)
            {
                IClientService clientService = Kernel.Instance.Get<IClientService>();
                Client client = clientService.Get(clientId);
                if (client != null) clientNummer = client.ExternalNumber;
            }

            // The current-date setting is checked first and overrides every other setting. It
            // returns today's date even when both document dates are missing.
            bool usecurrentDate2BookingPeriod = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_BOOKINGPERIOD_SET_TO_CURRENT_DATE, false, clientNummer);
            if (usecurrentDate2BookingPeriod)
            {
                return DateTime.Today;
            }

            bool useDeliveryDate4BookingPeriod = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD, false, clientNummer);
            bool useInvoiceDate4BookingPeriodIfServiceDateIsEmpty = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_INVOICEDATE_4_BOOKINGPERIOD_IF_SERVICEDATE_IS_EMPTY, false, clientNummer);

            bool bookingperiodMustBeInServicemonth = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_BOOKINGPERIOD_MUST_BE_IN_SERVICEMONTH, false, clientNummer);
            bool useserviceDateEnd = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_SERVICEDATEEND_4_BOOKINGPERIOD, false, clientNummer);
            // With the setting on and an end date present, the end date replaces the service date
            // and forces service-date mode. For example, a service period that ends in the next
            // month is booked in that next month, unless the month rule below moves it.
            if (useserviceDateEnd && serviceDateEnd.HasValue)
            {
                serviceDate = serviceDateEnd;
                useDeliveryDate4BookingPeriod = true;
            }

            return AdjustBookingPeriod(serviceDate, invoiceDate, bookingperiodMustBeInServicemonth, useDeliveryDate4BookingPeriod, useInvoiceDate4BookingPeriodIfServiceDateIsEmpty);
        }

        /// <summary>
        /// This public overload never falls back to the invoice date when the service date is
        /// empty.
        /// </summary>
        public static DateTime? AdjustBookingPeriod(DateTime? serviceDate, DateTime? invoiceDate, bool bookingperiodMustBeInServicemonth, bool useDeliveryDate4BookingPeriod)
        {
            return AdjustBookingPeriod(serviceDate, invoiceDate, bookingperiodMustBeInServicemonth, useDeliveryDate4BookingPeriod, false);
        }

        /// <summary>
        /// In service-date mode with the fallback on, a missing service date is replaced by the
        /// invoice date. The month check below then compares the invoice date with itself, finds
        /// the same month and leaves the result unchanged.
        /// </summary>
        private static DateTime? AdjustBookingPeriod(DateTime? serviceDate, DateTime? invoiceDate, bool bookingperiodMustBeInServicemonth, bool useDeliveryDate4BookingPeriod,
            bool useInvoiceDate4BookingPeriodIfServiceDateIsEmpty)
        {
            DateTime? bookingperiod;
            if (useDeliveryDate4BookingPeriod)
            {
                if (!serviceDate.HasValue & useInvoiceDate4BookingPeriodIfServiceDateIsEmpty)
                {
                    serviceDate = invoiceDate;
                }

                bookingperiod = serviceDate;
            }
            else
            {
                // In invoice-date mode a missing invoice date gives null, even if a service date
                // exists.
                bookingperiod = invoiceDate;
            }

            // The month adjustment runs only when all three dates are present. For example, in
            // invoice-date mode with a service date in February and an invoice in March, the March
            // invoice date becomes the last day of February.
            if ((bookingperiod.HasValue && serviceDate.HasValue && invoiceDate.HasValue) & bookingperiodMustBeInServicemonth)
            {
                bookingperiod = AdjustmentBookingPeriodToServiceDateMonth(bookingperiod, serviceDate.Value, invoiceDate.Value);
            }

            return bookingperiod;
        }

        /// <summary>
        /// Passes no booking period, so the starting result is the invoice date.
        /// </summary>
        public static DateTime AdjustmentBookingPeriodToServiceDateMonth(DateTime serviceDate, DateTime invoiceDate)
        {
            return AdjustmentBookingPeriodToServiceDateMonth(null, serviceDate, invoiceDate);
        }

        public static DateTime AdjustmentBookingPeriodToServiceDateMonth(DateTime? bookingPeriod, DateTime serviceDate, DateTime invoiceDate)
        {
            // The result keeps this starting value unless the service month differs from the
            // invoice month and the service date is not later than the invoice date.
            var result = bookingPeriod.HasValue ? bookingPeriod.Value : invoiceDate;

            try
            {
                //  nur anpassen wenn der Leistungsmonat nicht mit dem Rechnungsmonat übereinstimmt
                if (serviceDate.Month != invoiceDate.Month || serviceDate.Year != invoiceDate.Year)
                {
                    // nur wenn der Leistungsmonat in der Vergangenheit ist
                    if (serviceDate <= invoiceDate)
                    {
                        // DaysInMonth accounts for leap years, so February of a leap year gives
                        // 29. The new date has no time part.
                        int lastDayOfMonth = DateTime.DaysInMonth(serviceDate.Year, serviceDate.Month);
                        DateTime lastDateOfMonth = new DateTime(serviceDate.Year, serviceDate.Month, lastDayOfMonth);

                        result = lastDateOfMonth;

                        // The logged original value is null when called through the two-argument
                        // overload.
                        _log.InfoFormat("Adjust Booking Date {0} to {1}", bookingPeriod, result);
                    }
                }
            }
            catch (Exception ex)
            {
                // After a logged exception, the unadjusted starting value is returned.
                _log.Error(ex);
            }

            return result;
        }
    }
}
