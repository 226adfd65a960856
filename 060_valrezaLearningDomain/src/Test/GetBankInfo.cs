using System;
using System.Linq;

namespace valreza.Learning.Domain.Test
{
    //Test Klasse zur Generierung einer IBAN aus Konto und Bankleitzahl
    internal class GetBankInfo
    {
        //Zerlegt die übergebene IBAN und generiert die Kontonummer
        public string GenerateAccountNumberFromIBAN(char[] ibanArray)
        {
            // Expects a German IBAN of 22 characters: "DE", two check digits, an 8-digit bank
            // code, then a 10-digit account number. Any other length gives null.
            if (ibanArray.Length == 22)
            {
                var accountNumber = new string(ibanArray, 12, 10);
                return accountNumber;
            }

            return null;
        }

        //Zerlegt die übergebene IBAN und generiert die Bankleitzahl
        public string GenerateBankCodeFromIBAN(char[] ibanArray)
        {
            if (ibanArray.Length == 22)
            {
                var bankCode = new string(ibanArray, 4, 8);
                return bankCode;
            }

            return null;
        }

        //Generiert die IBAN aus Konto-/Bankleitzahl
        public string GenerateIban(string bankCodeString, char[] accountNumberArray)
        {
            var theIban = "";
            //Überprüfen, ob ein 10-stelliges Konto verfügbar ist
            if (accountNumberArray.Count() < 10)
            {
                var zeros = new char[10 - accountNumberArray.Count()];
                for (var i = 0; i < zeros.Count(); i++)
                {
                    zeros[i] = '0';
                }
                var accountNumberAsArray = zeros.Concat(accountNumberArray).ToArray();

                theIban = bankCodeString + new string(accountNumberAsArray);
            }
            else
            {
                theIban = bankCodeString + new string(accountNumberArray); //Bankleitzahl + Kontonummer zusammenfügen
            }
            var sLand = "131400"; //Ländercode "DE" als Zahl mit Prüfziffern "00"
            var accountNumber = theIban + "" + sLand; //Bankleitzahl + Kontonr. + Ländercode

            // IBAN-Zahl generieren	
            var cleanIbanResult = IBANCleaner(accountNumber); //Ersetzt Buchstaben durch Zahlenwerte
            var part2 = 98 - Modulo(cleanIbanResult, 97);
            theIban = "DE" + part2.ToString("00") + theIban;
            return theIban;
        }
        #region Modulo-Rechnung(Formel) 

        // Führt eine Modulo-Rechnung mit dem übergebenen Teiler aus.	
        private int Modulo(string sModulus, int iTeiler)
        {
            int pos1, pos2, i, de, fehler;
            string rest = "";
            string de_matrix = "";

            pos1 = 0;
            pos2 = 0;

            while (!(pos2 > (sModulus.Length - 1)))
            {
                fehler =
                    int.Parse(rest + sModulus.Substring(pos1, pos2 - pos1 + 1));
                if (!(fehler < iTeiler))
                {
                    de = fehler / iTeiler;
                    i = fehler - (de * iTeiler);
                    rest = i.ToString();
                    de_matrix = de_matrix + de;
                    pos1 = pos2 + 1;
                    pos2 = pos1;
                }
                else
                {
                    if (de_matrix != "") de_matrix = de_matrix + "0";
                    pos2 = pos2 + 1;
                }
            }

            // Appends any digits left after the last division, so the remainder stays correct when
            // the tail is smaller than the divisor.
            if (!(pos1 > sModulus.Length)) rest = rest + sModulus.Substring(pos1);
            return int.Parse(rest);
        }
        #endregion

        #region IBAN-Cleaner 
        private string IBANCleaner(string sIBAN)
        {
            // IBANCleaner; 
            // Ersetzt Buchstaben durch ihre Zahlenwerte (A=10 bis Z=35). 

            for (int wertAusBuchstabe = 65; wertAusBuchstabe <= 90; wertAusBuchstabe++) // Wert ASCII-Wert "A"
            {
                // Maps 'A'..'Z' to 10..35. For example 'D' is 68, and 68 - 64 + 9 = 13.
                int wert = wertAusBuchstabe - 64 + 9; // Berechnung des Zahlenwertes
                string buchstabe = ((char)wertAusBuchstabe).ToString(); // Buchstabe aus ASCII-Wert berechnen 
                sIBAN = sIBAN.Replace(buchstabe, wert.ToString()); // Buchstabe in der Zeichenkette durch den Zahlenwert austauschen
            }
            return sIBAN;
        }
        #endregion

    }
}
