/*
 * Derives a booking-period date from a document's service and invoice dates and writes it into the
 * document's AccountingPeriod field. The public entry points get the profile's relevant fields
 * through the IoC kernel and find the ServiceDate, InvoiceDate and AccountingPeriod fields by
 * internal name. They pass both dates to the profile-level overload, which reads the custom
 * settings for the client or globally. That overload hands the flags to a date routine that picks
 * a source date and may move it to the last day of the service month. Exceptions are logged and
 * swallowed, so callers never see a failure.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

using valreza.Learning.Domain.Entities.Addresses.Clients;
using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;

namespace valreza.Learning.Core.Services.Booking
{
    public static class BookingPeriodHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingPeriodHelper));

        /// <summary>
        /// The field list comes from the profile service, so only fields configured for this
        /// profile are searched by internal name.
        /// </summary>
        public static void AdjustBookingPeriod(RecognitionDocument document, Profile profile)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
            AdjustBookingPeriod(document, profile, relevantFieldsForProfile);
        }

        public static void AdjustBookingPeriod(DocumentContainer document, Profile profile)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
            AdjustBookingPeriod(document, profile, relevantFieldsForProfile);
        }

        /// <summary>
        /// In this container variant, if any of the three fields is missing from the profile,
        /// nothing happens and nothing is logged.
        /// </summary>
        private static void AdjustBookingPeriod(DocumentContainer document, Profile profile, List<Field> relevantFieldsForProfile)
        {
            try
            {
                var serviceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDate");
                var invoiceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "InvoiceDate");
                var bookingPeriodField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "AccountingPeriod");
                if(serviceDateField != null && invoiceDateField != null && bookingPeriodField != null)
                {
                    var serviceDatefield = document.GetOrCreateDocumentField(serviceDateField);
                    var invoiceDatefield = document.GetOrCreateDocumentField(invoiceDateField);
                    // Fixed at -1, so the clientId > 0 check in the settings overload fails and no
                    // client is fetched for this path.
                    int clientId = -1;
                    // The as-casts give null when a stored value is not a DateTime, and the date
                    // routine treats that the same as a missing date.
                    DateTime? bookingperioddatetime = AdjustBookingPeriod(profile, serviceDatefield.InternalValue as DateTime?, invoiceDatefield.InternalValue as DateTime?, clientId);

                    var bookingperiodfield = document.GetOrCreateDocumentField(bookingPeriodField);
                    // With a null result the booking-period field is still fetched or created, but
                    // its value is left as it was.
                    if (bookingperioddatetime.HasValue)
                    { 
                        Kernel.Instance.Get<ILogService>().WriteLog(document, $"Set {bookingPeriodField} to {bookingperioddatetime}");
                        // Passes the short date text, which depends on the current culture,
                        // together with the DateTime value.
                        bookingperiodfield.Set(bookingperioddatetime.Value.ToShortDateString(), bookingperioddatetime);
                        bookingperiodfield.RecognitionSource = RecognitionSource.Interpreted;
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            
        }

        /// <summary>
        /// Unlike the container variant, this one logs a warning for the first missing field before
        /// returning, and it passes the document's own ClientId so that client-specific settings
        /// can be found.
        /// </summary>
        private static void AdjustBookingPeriod(RecognitionDocument document, Profile profile, List<Field> relevantFieldsForProfile)
        {
            try
            {
                var serviceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "ServiceDate");
                var invoiceDateField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "InvoiceDate");
                var bookingPeriodField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == "AccountingPeriod");
                if (serviceDateField == null)
                {
                    _log.WarnFormat("Feld für das Leistungsdatum nicht vorhanden!");
                    return;
                }
                if(invoiceDateField == null)
                {
                    _log.WarnFormat("Feld für das Rechnungsdatum nicht vorhanden!");
                    return;
                }
                if(bookingPeriodField == null)
                {
                    _log.WarnFormat("Feld für die Buchungsperiode nicht vorhanden!");
                    return;
                }
                RecognitionResult serviceDateResult = document.GetOrCreateFinalResult(serviceDateField);
                RecognitionResult invoceDateResult = document.GetOrCreateFinalResult(invoiceDateField);
                var bookingPeriod = AdjustBookingPeriod(profile, serviceDateResult.InternalValue as DateTime?, invoceDateResult.InternalValue as DateTime?, document.ClientId);

                RecognitionResult bookingPeriodResult = document.GetOrCreateFinalResult(bookingPeriodField);
                if (bookingPeriod.HasValue)
                {
                    Kernel.Instance.Get<ILogService>().WriteLog(document, $"Set {bookingPeriodField} to {bookingPeriod}");
                    bookingPeriodResult.Set(bookingPeriod.Value.ToShortDateString(), bookingPeriod);
                    bookingPeriodResult.RecognitionSource = RecognitionSource.Matched;
                    bookingPeriodResult.RecognitionSource = RecognitionSource.Interpreted;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here, and the booking period keeps whatever value had been
                // set before the failure.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Adjust Booking Period
        /// </summary>
        public static DateTime? AdjustBookingPeriod(Profile profile, DateTime? serviceDate, DateTime? invoiceDate, int clientId)
        {
            // externalNumber keeps its initial value unless a positive clientId resolves to an
            // existing client.
            string externalNumber = "";
            if(clientId > 0)
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                Client client = clientService.Get(clientId);
                if (client != null)
                    externalNumber = client.ExternalNumber;
            }
            // The current-date setting takes precedence: when it is true, Today is returned
            // without looking at either date or the other settings.
            bool useCurrentDate4BookingPeriod = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_BOOKINGPERIOD_SET_TO_CURRENT_DATE, false, externalNumber);

            if (useCurrentDate4BookingPeriod)
                return DateTime.Today;

            bool bookingperiodMustBeInServicemonth = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_BOOKINGPERIOD_MUST_BE_IN_SERVICEMONTH, false, externalNumber);
            bool useDeliveryDate4BookingPeriod = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD, false, externalNumber);
            bool useInvoiceDate4BookingPeriodIfServiceDateIsEmpty = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_USE_INVOICEDATE_4_BOOKINGPERIOD_IF_SERVICEDATE_IS_EMPTY, false, externalNumber);

            // Every setting defaults to false, so an unconfigured profile ends up using the
            // invoice date as the booking period.
            return AdjustBookingPeriod(serviceDate, invoiceDate, bookingperiodMustBeInServicemonth, useDeliveryDate4BookingPeriod, useInvoiceDate4BookingPeriodIfServiceDateIsEmpty);
        }

        /// <summary>
        /// Adjust Booking Period
        /// </summary>
        public static DateTime? AdjustBookingPeriod(DateTime? serviceDate, DateTime? invoiceDate, bool bookingperiodMustBeInServicemonth, bool useDeliveryDate4BookingPeriod)
        {
            // This four-flag overload never falls back to the invoice date when the service date
            // is empty.
            return AdjustBookingPeriod(serviceDate, invoiceDate, bookingperiodMustBeInServicemonth, useDeliveryDate4BookingPeriod, false);
        }

        /// <summary>
        /// The source date is the service date when useDeliveryDate4BookingPeriod is set, falling
        /// back to the invoice date if the service date is null and the fallback flag is on.
        /// Otherwise the invoice date is used, and the chosen value may still be null.
        /// </summary>
        private static DateTime? AdjustBookingPeriod(DateTime? serviceDate, DateTime? invoiceDate, bool bookingperiodMustBeInServicemonth, bool useDeliveryDate4BookingPeriod, bool useInvoiceDate4BookingPeriodIfServiceDateIsEmpty)
        {
            DateTime? bookingPeriod;
            if (useDeliveryDate4BookingPeriod)
            {
                if (!serviceDate.HasValue && useInvoiceDate4BookingPeriodIfServiceDateIsEmpty)
                {
                    // Reassigning serviceDate means the later month check compares the invoice
                    // date with itself, so the month rule cannot move this value.
                    serviceDate = invoiceDate;
                }
                bookingPeriod = serviceDate;
            }
            else
            {
                bookingPeriod = invoiceDate;
            }
            // The month rule needs all three dates; if any of them is null, the chosen date is
            // returned unchanged.
            if (bookingPeriod != null && serviceDate != null && invoiceDate != null && bookingperiodMustBeInServicemonth)
            {
                bookingPeriod = AdjustmentBookingPeriodToServiceDateMonth(bookingPeriod.Value, serviceDate.Value, invoiceDate.Value);
            }
            return bookingPeriod;
        }

        /// <summary>
        /// Adjust Booking Period
        /// </summary>
        public static DateTime AdjustmentBookingPeriodToServiceDateMonth(DateTime serviceDate, DateTime invoiceDate)
        {
            // Passing null makes the invoice date the result whenever no adjustment applies.
            return AdjustmentBookingPeriodToServiceDateMonth(null, serviceDate, invoiceDate);
        }

        private static DateTime AdjustmentBookingPeriodToServiceDateMonth(DateTime? bookingPeriod, DateTime serviceDate, DateTime invoiceDate)
        {
            // The result starts as the booking period, or as the invoice date when no booking
            // period is given.
            DateTime result = bookingPeriod ?? invoiceDate;
            try
            {
                // Only dates in different months or years qualify; for example, service month 4
                // and invoice month 6 of the same year pass this check.
                if (serviceDate.Month != invoiceDate.Month || !(serviceDate.Year == invoiceDate.Year))
                {
                    // A service date later than an invoice date in a different month leaves the
                    // result unchanged.
                    if (serviceDate <= invoiceDate)
                    {
                        // For service month 4, DaysInMonth returns 30, so the result becomes day
                        // 30 of month 4; for February of a leap year it returns 29.
                        var day = DateTime.DaysInMonth(serviceDate.Year, serviceDate.Month);
                        var newDate = new DateTime(serviceDate.Year, serviceDate.Month, day);
                        result = newDate;
                        _log.InfoFormat("Adjust Booking Date {0} to {1}", bookingPeriod, result);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return result;
        }
    }
}
