using System;
using System.Xml.Serialization;

using valreza.CaptureThis.Common.Extensions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using System.Text.RegularExpressions;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    /// ValidationVATIDWithLabel is the validator for vat ids
    /// </summary>
    [Serializable]
    public class ValidationVatIdWithLabel : FieldValidationBase
    {
        /// <summary>
        /// "RE(G|9)" also accepts an OCR '9' read for 'G'; '.' in "VA.NO" stands for any character.
        /// </summary>
        private string labelRegex = @"(VAT|RE(G|9)|TAX|UST|VATREG|VA.NO|VA.REGNO)";
        //search Regex by country. First part of regex is not country dependendt, so you dont have to match for the label
        //parts: DK FI HU LU MT SI | BE EE DE EL LT PT | PL SK | IT LV | LT SE | AT | CY | CZ | FR | IE | NL | ES
        private string searchRegex = @"((DK|FI|HU|LU|MT|SI)(-)?\d{8})|((BE|EE|DE|EL|LT|PT)(-)?\d{9,10}$)|((PL|SK)(-)?\d{10})|((IT|LV)(-)?\d{11})|((LT|SE)(-)?\d{12})|(AT(-)?U\d{8})|(CY(-)?\d{8}[A-Z])|(CZ(-)?\d{8,10})|(FR(-)?[\dA-HJ-NP-Z]{2}\d{9}$)|(IE(-)?\d[A-Z\d]\d{5}[A-Z])|(NL(-)?\d{9}B\d{2})|(ES(-)?[A-Z\d]\d{7}[A-Z\d])";
        
        //www.qas.com/DataSheet/VAT-Requirements.pdf

        //used for LCID 7177, 10 numbers
        private string saRegex = @"\d{10}";
        //DK Denmark             Regex ^(DK(-)?\d{8})
        //FI Finland             Regex ^(FI(-)?\d{8})
        //HU Hungary             Regex ^(HU(-)?\d{8})
        //LU Luxembourg          Regex ^(LU(-)?\d{8})
        //MT Malta               Regex ^(MT(-)?\d{8})
        //SI Slovenia            Regex ^(SI(-)?\d{8})
        //
        //BE Belgium             Regex ^(BE(-)?\d{9,10}$)
        //EE Estonia             Regex ^(EE(-)?\d{9,10}$)
        //DE Germany             Regex ^(DE(-)?\d{9,10}$) 
        //EL Greece              Regex ^(EL(-)?\d{9,10}$)
        //LT Lithuania           Regex ^(LT(-)?\d{9,10}$)
        //PT Portugal            Regex ^(PT(-)?\d{9,10}$)

        //PL Poland              Regex ^(PL(-)?\d{10})
        //SK Slovakia            Regex ^(SK(-)?\d{10})

        //IT Italy               Regex ^(IT(-)?\d{11})
        //LV Latvia              Regex ^(LV(-)?\d{11})

        //LT Lithuania           Regex ^(LT(-)?\d{12})
        //SE Sweden              Regex ^(SE(-)?\d{12})

        //AT Austria             Regex ^(AT(-)?U\d{8})
        //CY Cyprus              Regex ^(CY(-)?\d{8}[A-Z])
        //CZ Czech Republic      Regex ^(CZ(-)?\d{8,10})
        //FR France              Regex ^(FR(-)?[\dA-HJ-NP-Z]{2}\d{9}$) //two can be letters, but not all
        //IE Ireland             Regex ^(IE(-)?\d[A-Z\d]\d{5}[A-Z])      //other than france this requires one letter
        //NL Netherlands         Regex ^(NL(-)?\d{9}B\d{2})

        //ES Spain,              Regex ^(ES(-)?[A-Z\d]\d{7}[A-Z\d])
        // http://www.vatid.eu/eu/es


        public ValidationVatIdWithLabel()
            : base()
        {
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string Text = Item.Text;

            // Texts shorter than 8 or longer than 40 characters are rejected before any regex
            // runs.
            if (Text.Length < 8 || Text.Length > 40)
                return null;
            else if (Regex.IsMatch(Text,@"( )(.*)?"+labelRegex))
            {
                return null;
            }
            else
            {
                string regex_used = null;
                if (preCorrection != null)  Text = preCorrection.Correct(Text);
                // For LCID 7177 the ID is 10 digits without a country prefix.
                if (LCID == 7177) 
                {
                    regex_used = saRegex;
                }
                else
                {
                    regex_used = searchRegex; 
                }
                // The label must come first and the ID must end the text.
                if (!Regex.IsMatch(Text, labelRegex + @"(.*)?(" + regex_used + ")$", RegexOptions.IgnoreCase)
                    && !Regex.IsMatch(Text.Replace(" ", ""), labelRegex + @"(.*)?(" + regex_used + ")$", RegexOptions.IgnoreCase))
                {
                    return null;
                }
                else
                {
                    // Spaces are removed so "DE 123 456 789" can match as "DE123456789".
                    Text = Text.Replace(" ", "");
                    if (Regex.IsMatch(Text, regex_used, RegexOptions.IgnoreCase))
                    {
                        Match m = Regex.Match(Text, regex_used, RegexOptions.IgnoreCase);

                        // Only the matched ID is returned, in upper case, without the label.
                        return Item.ToRecognitionResult(Fieldname, 100, m.Value.ToUpper(), RecognitionType.Correction);
                    }
                    else
                        return base.Validate(Item, Fieldname, RemoveStartingChar);
                }
            }
        } 
        public override string ToString()
        {
            return "Vat id number with label";
        }
    }
}
