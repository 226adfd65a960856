/*
 * Holds two boolean options, both false until set; the export method shown takes an instance but
 * reads neither.
 */
using System.CodeDom;

namespace valreza.Sepa
{
    public class SepaConfig
    {
        private bool _GroupPaymentInformation  = false;
        private bool _verkVorlaufFrist_D1 = false;

        public bool GroupPaymentInformation
        {
            get { return _GroupPaymentInformation; }
            set { _GroupPaymentInformation = value; }
        }

        public bool verkVorlaufFrist_D1
        {
            get { return _verkVorlaufFrist_D1; }
            set { _verkVorlaufFrist_D1 = value; }
        }



    }
}
