/*
 * Gives readable names to the recognizer's generic column names. The export's switch uses the same
 * strings for UserDefined1, 6, 7 and 9 as literals rather than through these constants.
 */
namespace Pelvotor
{
    public class PelvotorInternalFieldNameMapper
    {
        public const string TelephoneNumber = "UserDefined1";

        public const string MultiSim = "UserDefined2";

        public const string OutlineAgreement = "UserDefined3";

        public const string TariffPlan = "UserDefined4";

        public const string ServicePrice = "UserDefined5";

        public const string MobileCardNumber = "UserDefined6";

        public const string MultiSimQuantity = "UserDefined7";

        public const string BindingPeriod  = "UserDefined9";

        public const string CustomerAccount = "UserDefined10";
    }
}
