/*
 * Holds one billing row as a flat set of PelvotorObject properties. Each property is created from
 * a string when the row is constructed. The first 13 customer and contract fields, from
 * CustomerName to BindingPeriod, start from the same "None" text. The 63 usage and charge fields
 * after them each start from their own label text. ToString reads only five of the contract
 * fields. Nothing else in the class reads or combines the properties, so how a row gets filled and
 * consumed is up to its callers.
 */
using System.Runtime.ConstrainedExecution;

namespace Pelvotor
{
    /// <summary>
    /// One billing row: each property is a PelvotorObject built with its default text, so a freshly
    /// created row never has a null field and ToString or any reader can touch every property
    /// without a null check.
    /// </summary>
    public class PelvotorMappingRow
    {
        /// <summary>
        /// Builds a one-line summary from TelephoneNumber, TariffPlan, DataVolume, MultiSimCard and
        /// BindingPeriod, in that order, with single spaces between them. The customer fields and
        /// all charge fields are left out of this text. Each value's text comes from
        /// PelvotorObject's own formatting, so the exact output depends on that type rather than on
        /// this method.
        /// </summary>
        public override string ToString()
        {

           // string.Format fills placeholders {0} to {4} by position from the arguments that
           // follow. To show another field you must add both a {5} placeholder and a sixth
           // argument: an argument with no placeholder is silently ignored, and a placeholder with
           // no argument throws FormatException. If a caller has replaced one of these properties
           // with null, string.Format writes an empty string for it, so the line shows two spaces
           // side by side instead of throwing.
           return string.Format("{0} {1} {2} {3} {4}",TelephoneNumber, TariffPlan, DataVolume, MultiSimCard, BindingPeriod);

        }
        /// <summary>
        /// The customer and contract fields run from here through BindingPeriod, and all of them
        /// start from the identical "None" text. A reader therefore can't tell a field that was
        /// never set from one that was explicitly given that same text. The setters are public and
        /// accept null, so the no-null state described above holds only until a caller assigns
        /// null.
        /// </summary>
        public PelvotorObject CustomerName { get; set; } = new PelvotorObject("None");
        public PelvotorObject CustomerNumber { get; set; } = new PelvotorObject("None");
        public PelvotorObject CustomerAccount { get; set; } = new PelvotorObject("None");
        public PelvotorObject BasicAgreement { get; set; } = new PelvotorObject("None");
        public PelvotorObject OutlineAgreement { get; set; } = new PelvotorObject("None");
        public PelvotorObject ServicePrice { get; set; } = new PelvotorObject("None");
        public PelvotorObject MobileCardNumber { get; set; } = new PelvotorObject("None");
        public PelvotorObject TelephoneNumber { get; set; } = new PelvotorObject("None");
        public PelvotorObject BaseFee { get; set; } = new PelvotorObject("None");
        public PelvotorObject TariffPlan { get; set; } = new PelvotorObject("None");
        public PelvotorObject DataVolume { get; set; } = new PelvotorObject("None");
        public PelvotorObject MultiSimCard { get; set; } = new PelvotorObject("None");
        public PelvotorObject BindingPeriod { get; set; } = new PelvotorObject("None");


        /// <summary>
        /// The usage and charge fields run from here to the end of the class. Each is seeded with a
        /// distinct literal, not "None", so a fresh row already carries one text per charge field.
        /// These literals are passed exactly as written, including their differing spacing and
        /// punctuation. Editing a literal changes the starting value of that property for every new
        /// row.
        /// </summary>
        public PelvotorObject Intern { get; set; } = new PelvotorObject("intern");
        public PelvotorObject ConnectionForeignNetwork { get; set; } = new PelvotorObject("Verb. in andere MF / Fremdnetz");
        public PelvotorObject LandLine { get; set; } = new PelvotorObject("Festnetz");
        public PelvotorObject Sms { get; set; } = new PelvotorObject("SMS");
        public PelvotorObject Mms { get; set; } = new PelvotorObject("MMS");
        public PelvotorObject Data { get; set; } = new PelvotorObject("Datenpässe");
        public PelvotorObject BusinessInternToTelekom { get; set; } = new PelvotorObject("Verb. Business Intern zum Telekom Mobil");
        public PelvotorObject ExtraChargeIncomingForeign { get; set; } = new PelvotorObject("Zuschlag für ank. Verb. im Ausland");
        public PelvotorObject ForeignMobileLg1 { get; set; } = new PelvotorObject("Verb. zu ausl. Mobil LG. 1");
        public PelvotorObject ForeignMobileLg2 { get; set; } = new PelvotorObject("Verb. zu ausl.Mobil LG. 2");
        public PelvotorObject ForeignMobileLg3 { get; set; } = new PelvotorObject("Verb. zu ausl. Mobil LG. 3");
        public PelvotorObject InboundWorldWideLg1 { get; set; } = new PelvotorObject("Ank. Weltweit Verb. in LG. 1");
        public PelvotorObject InboundWorldWideLg2 { get; set; } = new PelvotorObject("Ank. Weltweit Verb. in LG. 2");
        public PelvotorObject InboundWorldWideLg3 { get; set; } = new PelvotorObject("Ank. Weltweit Verb. in LG. 3");
        public PelvotorObject OutboundWorldWideLg1 { get; set; } = new PelvotorObject("Abg. Weltweit Verb. in LG. 1");
        public PelvotorObject OutboundWorldWideLg2 { get; set; } = new PelvotorObject("Abg. Weltweit Verb. in LG. 2");
        public PelvotorObject OutboundWorldWideLg3 { get; set; } = new PelvotorObject("Abg. Weltweit Verb. in LG. 3");
        public PelvotorObject InboundAllInclusiveWorldWideLg1toLG1 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb.LG. 1 zu LG. 1");
        public PelvotorObject InboundAllInclusiveWorldWideLg1toLG2 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb.LG. 1 zu LG. 2");
        public PelvotorObject InboundAllInclusiveWorldWideLg1toLg3 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb.LG. 1 zu LG. 3");
        public PelvotorObject OutboundAllInclusiveWorldWideLg1toLg1 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb.LG. 1 zu LG. 1");
        public PelvotorObject OutboundAllInclusiveWorldWideLg1toLG2 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb.LG. 1 zu LG. 2");
        public PelvotorObject OutboundAllInclusiveWorldWideLg1toLG3 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb.LG. 1 zu LG. 3");
        public PelvotorObject InboundAllInclusiveLg1 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb.LG. 1");
        public PelvotorObject InboundAllInclusiveLg2 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb. LG. 2");
        public PelvotorObject InboundAllInclusiveLg3 { get; set; } = new PelvotorObject("Ank. All Inclusive Verb. LG. 3");
        public PelvotorObject OutboundAllInclusiveLg1 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb. LG. 1");
        public PelvotorObject OutboundAllInclusiveLg2 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb. LG. 2");
        public PelvotorObject OutboundAllInclusiveLg3 { get; set; } = new PelvotorObject("Abg. All Inclusive Verb. LG. 3");
        public PelvotorObject InboundSmartTravellerLg1 { get; set; } = new PelvotorObject("Ank. Smart Traveller Verb. in LG. 1");
        public PelvotorObject InboundSmartTravellerLg2 { get; set; } = new PelvotorObject("Ank. Smart Traveller Verb. in LG. 2");
        public PelvotorObject InboundSmartTravellerLg3 { get; set; } = new PelvotorObject("Ank. Smart Traveller Verb. in LG. 3");
        public PelvotorObject OutboundSmartTravellerLg1 { get; set; } = new PelvotorObject("Abg. Smart Traveller Verb in LG. 1");
        public PelvotorObject OutboundSmartTravellerLg2 { get; set; } = new PelvotorObject("Abg. Smart Traveller Verb. in LG. 2");
        public PelvotorObject OutboundSmartTravellerLg3 { get; set; } = new PelvotorObject("Abg. Smart Traveller Verb.in LG. 3");
        /// <summary>
        /// The EU fields here and on the foreign landline lines below come in pairs whose texts
        /// differ only in their last word. Keep each property paired with its own literal when
        /// reordering or copying these lines.
        /// </summary>
        public PelvotorObject ForeignMobileEuSun { get; set; } = new PelvotorObject("Verb. zum ausl. Mobil EU Sun");
        public PelvotorObject ForeignMobileEuMoon { get; set; } = new PelvotorObject("Verb. zum ausl. Mobil EU Moon");
        public PelvotorObject ForeignLandlineLg1 { get; set; } = new PelvotorObject("Verb. zum ausl. Festnetz LG. 1");
        public PelvotorObject ForeignLandlineLg23 { get; set; } = new PelvotorObject("Verb. zum ausl. Festnetz LG. 2/3");
        public PelvotorObject InboundWorldwirdeLandlineLg1 { get; set; } = new PelvotorObject("Ank. Weltweit Verb. Festnetz LG. 1");
        public PelvotorObject InboundWorldwirdeLandlineLg23 { get; set; } = new PelvotorObject("Ank. Weltweit Verb. Festnetz LG. 2/3");
        public PelvotorObject OutboundWorldwirdeLandlineLg1 { get; set; } = new PelvotorObject("Abg. Weltweit Verb. Festnetz LG. 1");
        public PelvotorObject OutboundWorldwirdeLandlineLg23 { get; set; } = new PelvotorObject("Abg. Weltweit Verb. Festnetz LG. 2/3");
        public PelvotorObject OutboundForeignLandlineEuSun { get; set; } = new PelvotorObject("Verb. zum ausl. Festnetz EU Sun");
        public PelvotorObject OutboundForeignLandlineEuMoon { get; set; } = new PelvotorObject("Verb. zum ausl. Festnetz EU Moon");
        public PelvotorObject SMSShipsPlanes { get; set; } = new PelvotorObject("SMS auf Schiffen und Flugzeugen");
        public PelvotorObject SMStoForeign { get; set; } = new PelvotorObject("SMS Versand zu ausl.Netzen");
        public PelvotorObject SMSformGermanyToLg1 { get; set; } = new PelvotorObject("SMS Vers. aus Deutschland zu LG. 1");
        public PelvotorObject SMSformGermanyToLg2 { get; set; } = new PelvotorObject("SMS Vers. aus Deutschland zu LG. 2");
        public PelvotorObject SMSformGermanyToLg3 { get; set; } = new PelvotorObject("SMS Vers. aus Deutschland zu LG. 3");
        public PelvotorObject SmsSmartTravellerLg1 { get; set; } = new PelvotorObject("Smart Traveller SMS LG. 1");
        /// <summary>
        /// This literal is written "LG. 23", while the neighbouring fields use "LG. 2/3"; the text
        /// is kept exactly as given.
        /// </summary>
        public PelvotorObject SMSSmartTravellerLg23 { get; set; } = new PelvotorObject("Smart Traveller SMS LG. 23");
        /// <summary>
        /// This literal ends with a trailing space, and that space is part of the text this
        /// property starts with.
        /// </summary>
        public PelvotorObject SMSWOrldWideLg1 { get; set; } = new PelvotorObject("Weltweit SMS LG. 1 ");
        public PelvotorObject SMSWOrldWideLg2 { get; set; } = new PelvotorObject("Weltweit SMS LG. 2");
        /// <summary>
        /// Both this property and SMSWOrldWideLg2 cover LG. 2: one starts with "LG. 2" and this one
        /// with "LG. 2/3". They are two independent fields, not one shared value.
        /// </summary>
        public PelvotorObject SMSWOrldWirdeLg23 { get; set; } = new PelvotorObject("Weltweit SMS LG. 2/3");
        public PelvotorObject SMSAllInclusiveLg1 { get; set; } = new PelvotorObject("All Inclusive SMS LG. 1");
        public PelvotorObject SMSAllInclusiveLg23 { get; set; } = new PelvotorObject("All Inclusive SMS LG. 2/3");
        public PelvotorObject DataPassLg1 { get; set; } = new PelvotorObject("Datenpässe LG. 1");
        public PelvotorObject DataPassLg2 { get; set; } = new PelvotorObject("Datenpässe LG. 2");
        public PelvotorObject DataPassLg3 { get; set; } = new PelvotorObject("Datenpässe LG. 3");
        /// <summary>
        /// SpecialNumber and OneOffCosts are single fields with no LG variants, unlike the grouped
        /// charge fields above them.
        /// </summary>
        public PelvotorObject SpecialNumber { get; set; } = new PelvotorObject("Sonderruf-nummern");
        public PelvotorObject OneOffCosts { get; set; } = new PelvotorObject("Einmalige Preise");
        /// <summary>
        /// Overall is only another PelvotorObject seeded with its own text. Nothing in this class
        /// sums or derives it from the other fields, so any total it is meant to hold must be
        /// assigned by the caller.
        /// </summary>
        public PelvotorObject Overall { get; set; } = new PelvotorObject("Gesamt");
    }
}
