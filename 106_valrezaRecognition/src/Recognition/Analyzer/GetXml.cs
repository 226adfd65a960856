/*
 * Builds, in code, the label configurations used to read calculation sections: spare parts
 * (Ersatzteile), paint work (Lackierung), labour (Arbeitslohn), extra costs (Nebenkosten) and
 * Audatex paint times (AZT). Each public method returns a newly built tree of
 * UntertypKonfiguration objects: a root named after the section, with children in Untertypen.
 * Children can hold further children, for example wage levels or the three Dat3 table columns.
 * Every node lists plain labels in Bezeichner, and optionally Regex patterns and BadRegex
 * exclusions, plus flags such as Gesamt, Prozent, Fuzzy, Zeitbasis and Verrechnungssatz. The
 * methods share no state, so a caller may change a returned tree without affecting later calls.
 */
using valreza.Recognition.PostScriptActions.AOTemp;

namespace valreza.Recognition.Recognition.Analyzer
{
    /// <summary>
    /// Zum bereitstellen der XML Anweisungen zum Parsen der Kalkulation, momentan im
    /// Code XML ist weniger fehleranfällig beim Kompilieren
    /// </summary>
    public static class GetXml
    {

        /// <summary>
        /// Builds the Dat spare-parts tree with four children in this order: Einzelaufstellung,
        /// Kleinersatzteile, Aufschlag and ABZUG. The root sets Zeitbasis to false, and none of the
        /// children set Zeitbasis or Verrechnungssatz.
        /// </summary>
        public static UntertypKonfiguration GetErsatzteileDat()
        {


            // The root carries only a Name and Zeitbasis; its labels come entirely from the
            // children added below.
            UntertypKonfiguration ksErs = new UntertypKonfiguration();
            ksErs.Name = "Ersatzteile";
            ksErs.Zeitbasis = false;

            UntertypKonfiguration ePEinzelAufstellung = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePEinzelAufstellung);
            ePEinzelAufstellung.Name = "Einzelaufstellung";
            ePEinzelAufstellung.SearchInNextLine = false;
            ePEinzelAufstellung.Gesamt = true;
            ePEinzelAufstellung.Fuzzy = true;
            ePEinzelAufstellung.Prozent = false;
            // Both labels start with or contain "Einzelaufstellung", so the shorter one also
            // occurs inside the longer "Lt. Einzelaufstellung".
            ePEinzelAufstellung.Bezeichner = new string[] { "Einzelaufstellung", "Lt. Einzelaufstellung" };

            UntertypKonfiguration ePKlerTeile = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePKlerTeile);
            ePKlerTeile.Name = "Kleinersatzteile";
            ePKlerTeile.Prozent = true;
            ePKlerTeile.ProzentFuzzy = false;
            ePKlerTeile.Gesamt = true;
            ePKlerTeile.Strong = true;
            ePKlerTeile.Fuzzy = true;
            // As .NET regular expressions, "^K.+ersatztei" needs a K at the very start followed by
            // at least one character, so "Kleinersatzteile" matches; "einersatzt" has no anchors
            // and matches anywhere, for example inside the same word.
            ePKlerTeile.Regex = new string[] { "^K.+ersatztei" , "einersatzt" };
            ePKlerTeile.Bezeichner = new string[] { "einersatzteile", "Kleinersatzteile" };


            UntertypKonfiguration ePUPE = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePUPE);
            ePUPE.Name = "Aufschlag";
            ePUPE.Prozent = true;
            ePUPE.ProzentFuzzy = false;
            ePUPE.Gesamt = true;
            ePUPE.Strong = true;
            ePUPE.Fuzzy = true;
            // The anchors ^ and $ limit the match to a text that is exactly "UPE"; a longer text
            // that only contains UPE does not match this pattern.
            ePUPE.Regex = new string[] { "^UPE$" };
            ePUPE.Bezeichner = new string[] { "Aufschlag" };

            UntertypKonfiguration ePAbschlag = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePAbschlag);
            // Named ABZUG but labelled "Abschlag"; it keeps Prozent and Gesamt like the Aufschlag
            // node, but leaves ProzentFuzzy and Strong at their defaults.
            ePAbschlag.Name = "ABZUG";
            ePAbschlag.Prozent = true;
            ePAbschlag.Gesamt = true;
            ePAbschlag.Fuzzy = true;
            ePAbschlag.Bezeichner = new string[] { "Abschlag" };

            return ksErs;
        }

        /// <summary>
        /// Dat3 variant of the spare-parts tree, with the same four children in the same order as
        /// GetErsatzteileDat. It differs only in wider labels: "laut Einzelaufstellung", a
        /// Verbrauchsmaterial pattern for Kleinersatzteile, and "Abzug" for ABZUG.
        /// </summary>
        public static UntertypKonfiguration GetErsatzteileDat3()
        {


            UntertypKonfiguration ksErs = new UntertypKonfiguration();
            ksErs.Name = "Ersatzteile";
            ksErs.Zeitbasis = false;

            UntertypKonfiguration ePEinzelAufstellung = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePEinzelAufstellung);
            ePEinzelAufstellung.Name = "Einzelaufstellung";
            ePEinzelAufstellung.SearchInNextLine = false;
            ePEinzelAufstellung.Gesamt = true;
            ePEinzelAufstellung.Fuzzy = true;
            ePEinzelAufstellung.Prozent = false;
            ePEinzelAufstellung.Bezeichner = new string[] { "laut Einzelaufstellung", "Lt. Einzelaufstellung" };

            UntertypKonfiguration ePKlerTeile = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePKlerTeile);
            ePKlerTeile.Name = "Kleinersatzteile";
            ePKlerTeile.Prozent = true;
            ePKlerTeile.ProzentFuzzy = false;
            ePKlerTeile.Gesamt = true;
            ePKlerTeile.Strong = true;
            ePKlerTeile.Fuzzy = true;
            // "Verbrauchs(rn|m)aterial" accepts either "rn" or "m" before "aterial", so both
            // "Verbrauchsmaterial" and "Verbrauchsrnaterial" match.
            ePKlerTeile.Regex = new string[] { "^K.+ersatztei", "einersatzt" , "Verbrauchs(rn|m)aterial"};
            ePKlerTeile.Bezeichner = new string[] { "einersatzteile", "Kleinersatzteile", "Klein- bzw. Verbrauchsmaterial" };


            UntertypKonfiguration ePUPE = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePUPE);
            ePUPE.Name = "Aufschlag";
            ePUPE.Prozent = true;
            ePUPE.ProzentFuzzy = false;
            ePUPE.Gesamt = true;
            ePUPE.Strong = true;
            ePUPE.Fuzzy = true;
            ePUPE.Regex = new string[] { "^UPE$" };
            ePUPE.Bezeichner = new string[] { "Aufschlag" };

            UntertypKonfiguration ePAbschlag = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePAbschlag);
            ePAbschlag.Name = "ABZUG";
            ePAbschlag.Prozent = true;
            ePAbschlag.Gesamt = true;
            ePAbschlag.Fuzzy = true;
            ePAbschlag.Bezeichner = new string[] { "Abschlag", "Abzug" };

            return ksErs;
        }




        /// <summary>
        /// Builds the Dat paint tree: LOHN, two children both named "Lackiermaterial", and
        /// DMS-Positionen. The root and the first three children set Zeitbasis and Verrechnungssatz
        /// to true.
        /// </summary>
        public static UntertypKonfiguration GetLackierungDat()
        {
            UntertypKonfiguration ksLac = new UntertypKonfiguration();
            ksLac.Name = "Lackierung";
            ksLac.Zeitbasis = true;

            UntertypKonfiguration ePLohn = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLohn);
            ePLohn.Name = "LOHN";
            ePLohn.Zeitbasis = true;
            ePLohn.Verrechnungssatz = true;
            ePLohn.SearchInNextLine = true;
            ePLohn.Gesamt = true;
            ePLohn.Fuzzy = true;
            ePLohn.Prozent = false;
            // "ohn$" only matches when the text ends in "ohn", so "Lohn" matches but "Lohn +
            // Material" does not; that longer form is covered by the Bezeichner list.
            ePLohn.Regex = new string[] { "ohn$" };
            ePLohn.Bezeichner = new string[] { "Lohn + Material", "Lohn", "ohn" };

            // The first of two children named "Lackiermaterial": this one is identified by the
            // "Total Lackmaterial" pattern, has Prozent false and Strong true, and does not search
            // in the next line.
            UntertypKonfiguration ePLackmaterialTotal = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLackmaterialTotal);
            ePLackmaterialTotal.Name = "Lackiermaterial";
            ePLackmaterialTotal.Zeitbasis = true;
            ePLackmaterialTotal.Verrechnungssatz = true;
            ePLackmaterialTotal.SearchInNextLine = false;
            ePLackmaterialTotal.ProzentFuzzy = false;
            ePLackmaterialTotal.Prozent = false;
            ePLackmaterialTotal.Gesamt = true;
            ePLackmaterialTotal.Strong = true;
            ePLackmaterialTotal.Fuzzy = true;
            // "Tota(l|i) ?Lack.?.?aterial" accepts "Total" or "Totai", an optional space, and zero
            // to two characters between "Lack" and "aterial". For example, "Total Lackmaterial"
            // uses one character ("m") and "TotaiLackrnaterial" uses two ("rn").
            ePLackmaterialTotal.Regex = new string[] { "Tota(l|i) ?Lack.?.?aterial" };
            ePLackmaterialTotal.Bezeichner = new string[] { "Total Lackmaterial" };

            // The second "Lackiermaterial" child has no Regex, Prozent true and SearchInNextLine
            // true; its short label "aterial" also occurs in "Total Lackmaterial" from the sibling
            // above.
            UntertypKonfiguration ePlacMat = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePlacMat);
            ePlacMat.Name = "Lackiermaterial";
            ePlacMat.Zeitbasis = true;
            ePlacMat.Verrechnungssatz = true;
            ePlacMat.SearchInNextLine = true;
            ePlacMat.Prozent = true;
            ePlacMat.ProzentFuzzy = false;
            ePlacMat.Gesamt = true;
            ePlacMat.Fuzzy = true;
            ePlacMat.Bezeichner = new string[] { "Material",  "aterial" };

            // DMS-Positionen sets Dat3TableParsing to false and is matched only by its label "DMS
            // Positionen:", including the colon.
            UntertypKonfiguration ePDMS = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePDMS);
            ePDMS.Name = "DMS-Positionen";
            ePDMS.Dat3TableParsing = false;
            ePDMS.Gesamt = true;
            ePDMS.Fuzzy = true;
            ePDMS.Prozent = false;
            ePDMS.Bezeichner = new string[] { "DMS Positionen:" };
            return ksLac;
        }

        /// <summary>
        /// Dat3 paint tree. Unlike the Dat version, the root sets no Zeitbasis; instead a last
        /// child named "Zeitbasis" carries Zeitbasis true. LOHN is the only child that turns on
        /// Dat3TableParsing.
        /// </summary>
        public static UntertypKonfiguration GetLackierungDat3()
        {
            UntertypKonfiguration ksLac = new UntertypKonfiguration();
            ksLac.Name = "Lackierung";


            UntertypKonfiguration ePLohn = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLohn);
            ePLohn.Name = "LOHN";
            ePLohn.Dat3TableParsing = true;
            ePLohn.Fuzzy = true;
            ePLohn.Prozent = false;
            // "Su.?.?.?.?me Lohn$" allows up to four characters between "Su" and "me": "Summe
            // Lohn" uses two ("mm"). The $ requires the text to end after "Lohn".
            ePLohn.Regex = new string[] { "Su.?.?.?.?me Lohn$", "La.klohn i.kl. Lack.?.?ater.al" };
            ePLohn.Bezeichner = new string[] { "Lohn + Material", "Summe Lohn", "Lacklohn inkl. Lackmaterial" };

            UntertypKonfiguration ePLackmaterial = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLackmaterial);
            ePLackmaterial.Name = "Lackiermaterial";
            ePLackmaterial.SearchInNextLine = false;
            ePLackmaterial.ProzentFuzzy = false;
            ePLackmaterial.Prozent = true;
            ePLackmaterial.Gesamt = true;
            ePLackmaterial.Strong = true;
            ePLackmaterial.Fuzzy = true;
            ePLackmaterial.Regex = new string[] { "Lack.?.?aterial pau.?chal" };
            ePLackmaterial.Bezeichner = new string[] { "Lackmaterial pauschal" };
            // BadRegex holds the longer text "Material Prozentsatz Lackmaterial pauschal", which
            // itself contains the Bezeichner "Lackmaterial pauschal"; the same exclusion is set on
            // the "Summe Material" sibling below.
            ePLackmaterial.BadRegex = new string[] { "Material Prozentsatz Lackmaterial pauschal" };


            UntertypKonfiguration ePLackmaterial2 = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLackmaterial2);
            ePLackmaterial2.Name = "Lackiermaterial";
            ePLackmaterial2.Dat3TableParsing = false;
            ePLackmaterial2.Gesamt = true;
            ePLackmaterial2.Fuzzy = true;
            ePLackmaterial2.Prozent = false;
            // "Su.?.?..me Mater.al" needs two to four characters between "Su" and "me", so "Summe
            // Material" matches with two ("mm").
            ePLackmaterial2.Regex = new string[] { "Su.?.?..me Mater.al" };
            ePLackmaterial2.Bezeichner = new string[] { "Summe Material" };
            ePLackmaterial2.BadRegex = new string[] { "Material Prozentsatz Lackmaterial pauschal" };

            UntertypKonfiguration ePPau = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePPau);
            ePPau.Name = "Pauschalvorgaben";
            ePPau.Dat3TableParsing = false;
            ePPau.Gesamt = true;
            ePPau.Fuzzy = true;
            ePPau.Prozent = false;
            // ".? ?Pauschalvorgabe.n." allows one optional leading character and space. Each dot
            // needs one character, so "+ Pauschalvorgabe(n)" matches with "(" and ")". The same
            // pattern is used in GetLackierungDat3_2 and GetArbeitslohnDat.
            ePPau.Regex = new string[] { ".? ?Pauschalvorgabe.n." };
            ePPau.Bezeichner = new string[] { "+ Pauschalvorgabe(n)" };

            // This child sets only Zeitbasis and Name: no Bezeichner, Regex or other flags.
            UntertypKonfiguration ePZeitbasis = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePZeitbasis);
            ePZeitbasis.Zeitbasis = true;
            ePZeitbasis.Name = "Zeitbasis";

            return ksLac;
        }

        
        /// <summary>
        /// Second Dat3 paint tree. LOHN leaves Dat3TableParsing at its default and instead receives
        /// the three column children from AddSubTypeForDat3. Material is split into a
        /// "Lackiermaterial" node with a nested percentage child and a separate
        /// "Lackiermaterial-Betrag" node.
        /// </summary>
        public static UntertypKonfiguration GetLackierungDat3_2()
        {
            UntertypKonfiguration ksLac = new UntertypKonfiguration();
            ksLac.Name = "Lackierung";


            UntertypKonfiguration ePLohn = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLohn);
            ePLohn.Name = "LOHN";
            ePLohn.Fuzzy = true;
            ePLohn.Prozent = false;
            ePLohn.Regex = new string[] { "Su.?.?.?.?me Lohn$", "La.klohn i.kl. Lack.?.?ater.al" };
            // The extra plain label "Lohn" is the shortest here and occurs inside the three longer
            // labels before it.
            ePLohn.Bezeichner = new string[] {"Lohn + Material", "Summe Lohn", "Lacklohn inkl. Lackmaterial", "Lohn" };
            // Called after the labels are set; it appends the Arbeitszeit, Preis and Gesamtpreis
            // children to ePLohn.Untertypen.
            AddSubTypeForDat3(ePLohn);

            UntertypKonfiguration ePLackmaterial = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLackmaterial);
            ePLackmaterial.Name = "Lackiermaterial";
            ePLackmaterial.Strong = true;
            ePLackmaterial.Fuzzy = true;
            ePLackmaterial.Bezeichner = new string[] { "Material" };

            // This percentage node is not added to ksLac; it sits under ePLackmaterial, one level
            // below the root.
            UntertypKonfiguration ePLackmaterialP = new UntertypKonfiguration();
            ePLackmaterialP.Gesamt = true;
            ePLackmaterialP.Name = "Prozentsatz Lackmaterial";

            ePLackmaterialP.Fuzzy = true;
            ePLackmaterialP.Bezeichner = new string[] { "Prozentsatz Lackmaterial" };
            ePLackmaterial.Untertypen.Add(ePLackmaterialP);


            UntertypKonfiguration ePLackmaterial2 = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePLackmaterial2);
            ePLackmaterial2.Name = "Lackiermaterial-Betrag";

            ePLackmaterial2.Fuzzy = true;
            ePLackmaterial2.Prozent = false;
            ePLackmaterial2.Gesamt = true;
            ePLackmaterial2.Regex = new string[] { "Su.?.?..me Mater.al"  };
            ePLackmaterial2.Bezeichner = new string[] { "Summe Material" };
            // As a pattern, "Summe Materialpunkte" is excluded because the Regex above also
            // matches its beginning, "Summe Material".
            ePLackmaterial2.BadRegex = new string[] { "Summe Materialpunkte"  };

            UntertypKonfiguration ePPau = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePPau);
            ePPau.Name = "Pauschalvorgaben";
            ePPau.Dat3TableParsing = false;
            ePPau.Gesamt = true;
            ePPau.Fuzzy = true;
            ePPau.Prozent = false;
            ePPau.Regex = new string[] { ".? ?Pauschalvorgabe.n." };
            ePPau.Bezeichner = new string[] { "+ Pauschalvorgabe(n)" };

            UntertypKonfiguration ePZeitbasis = new UntertypKonfiguration();
            ksLac.Untertypen.Add(ePZeitbasis);
            ePZeitbasis.Zeitbasis = true;
            ePZeitbasis.Name = "Zeitbasis";

            return ksLac;
        }



        /// <summary>
        /// Dat labour tree. Karosserie, Mechanik and Elektrik each get three wage-level children
        /// ("Rep. Stufe 1" to "3"), followed by Pauschalvorgaben and DMS-Positionen. The root and
        /// the three trades set Zeitbasis, while the trades and their levels set Verrechnungssatz.
        /// </summary>
        public static UntertypKonfiguration GetArbeitslohnDat()
        {
            
            UntertypKonfiguration ksAL = new UntertypKonfiguration();
            ksAL.Name = "Arbeislohn";
            ksAL.Zeitbasis = true;
            
            UntertypKonfiguration ePKT = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKT);
            ePKT.Name = "Karosserie";
            ePKT.Zeitbasis = true;
            ePKT.Verrechnungssatz = true;
            ePKT.SearchInNextLine = true;
            ePKT.Gesamt = true;
            ePKT.Fuzzy = true;
            // "kaross?e(rr|rn|n)ie" makes the second s optional and accepts "rr", "rn" or "n"
            // before "ie", for example "karosserrie" or "karosenie"; the plain spelling is covered
            // by "Karosse" and "rosserie".
            ePKT.Regex = new string[] { "Karosse" , "rosserie" , "kaross?e(rr|rn|n)ie"  };
            ePKT.Bezeichner = new string[] { "Karosserie" };

            // The level nodes are created first and attached to ePKT at the end of each block;
            // they set no Zeitbasis and no Regex.
            UntertypKonfiguration ePKTStufe = new UntertypKonfiguration();
            ePKTStufe.Verrechnungssatz = true;
            ePKTStufe.Gesamt = true;
            ePKTStufe.Name = "Rep. Stufe 1";
            ePKTStufe.Fuzzy = true;
            // Each level accepts "Rep. Stufe n", "Preisgruppe n" and the spelling "Rep. Stute n".
            // For Karosserie there is no bare "Stufe n", unlike Mechanik.
            ePKTStufe.Bezeichner = new string[] { "Rep. Stufe 1", "Preisgruppe 1", "Rep. Stute 1" };
            ePKT.Untertypen.Add(ePKTStufe);

            UntertypKonfiguration ePKTStufe2 = new UntertypKonfiguration();
            ePKTStufe2.Verrechnungssatz = true;
            ePKTStufe2.Gesamt = true;
            ePKTStufe2.Fuzzy = true;
            ePKTStufe2.Name = "Rep. Stufe 2";
            ePKTStufe2.Bezeichner = new string[] { "Rep. Stufe 2", "Preisgruppe 2", "Rep. Stute 2" };
            ePKT.Untertypen.Add(ePKTStufe2);

            UntertypKonfiguration ePKTStufe3 = new UntertypKonfiguration();
            ePKTStufe3.Verrechnungssatz = true;
            ePKTStufe3.Gesamt = true;
            ePKTStufe3.Fuzzy = true;
            ePKTStufe3.Name = "Rep. Stufe 3";
            ePKTStufe3.Bezeichner = new string[] { "Rep. Stufe 3", "Preisgruppe 3", "Rep. Stute 3" };
            ePKT.Untertypen.Add(ePKTStufe3);

            UntertypKonfiguration ePM = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePM);
            ePM.Name = "Mechanik";
            ePM.Zeitbasis = true;
            ePM.Verrechnungssatz = true;
            ePM.SearchInNextLine = true;
            ePM.Gesamt = true;
            ePM.Fuzzy = true;
            // "Mec.{2,5}ik" needs two to five characters between "Mec" and "ik": "Mechanik" uses
            // three ("han").
            ePM.Regex = new string[] { "Mec.{2,5}ik" };
            ePM.Bezeichner = new string[] { "Mechanik" };

            UntertypKonfiguration ePMStufe = new UntertypKonfiguration();
            ePMStufe.Verrechnungssatz = true;
            ePMStufe.Gesamt = true;
            ePMStufe.Name = "Rep. Stufe 1";
            ePMStufe.Fuzzy = true;
            // Mechanik levels also accept the bare "Stufe 1"; that label is contained in "Rep.
            // Stufe 1", so both are listed.
            ePMStufe.Bezeichner = new string[] { "Rep. Stufe 1", "Preisgruppe 1","Stufe 1", "Rep. Stute 1" };
            ePM.Untertypen.Add(ePMStufe);

            UntertypKonfiguration ePMStufe2 = new UntertypKonfiguration();
            ePMStufe2.Verrechnungssatz = true;
            ePMStufe2.Gesamt = true;
            ePMStufe2.Fuzzy = true;
            ePMStufe2.Name = "Rep. Stufe 2";
            ePMStufe2.Bezeichner = new string[] { "Rep. Stufe 2", "Preisgruppe 2", "Stufe 2", "Rep. Stute 2" };
            ePM.Untertypen.Add(ePMStufe2);

            UntertypKonfiguration ePMStufe3 = new UntertypKonfiguration();
            ePMStufe3.Verrechnungssatz = true;
            ePMStufe3.Gesamt = true;
            ePMStufe3.Fuzzy = true;
            ePMStufe3.Name = "Rep. Stufe 3";
            ePMStufe3.Bezeichner = new string[] { "Rep. Stufe 3", "Preisgruppe 3", "Stufe 3", "Rep. Stute 3" };
            ePM.Untertypen.Add(ePMStufe3);

            UntertypKonfiguration ePE = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePE);
            ePE.Name = "Elektrik";
            ePE.Zeitbasis = true;
            ePE.Verrechnungssatz = true;
            ePE.SearchInNextLine = true;
            ePE.Gesamt = true;
            ePE.Fuzzy = true;
            // "E.ek.((r.)|m)k" matches "Elektrik" as E, l, ek, t, "ri", k; the alternative accepts
            // a single "m" in place of "r" plus one character.
            ePE.Regex = new string[] { "E.ek.((r.)|m)k"  };
            ePE.Bezeichner = new string[] { "Elektrik" };

            UntertypKonfiguration ePEStufe = new UntertypKonfiguration();
            ePEStufe.Verrechnungssatz = true;
            ePEStufe.Gesamt = true;
            ePEStufe.Name = "Rep. Stufe 1";
            ePEStufe.Fuzzy = true;
            // Elektrik levels have the bare "Stufe n" label but not the "Rep. Stute n" variant
            // used by the other two trades.
            ePEStufe.Bezeichner = new string[] { "Rep. Stufe 1", "Preisgruppe 1", "Stufe 1" };
            ePE.Untertypen.Add(ePEStufe);

            UntertypKonfiguration ePEStufe2 = new UntertypKonfiguration();
            ePEStufe2.Verrechnungssatz = true;
            ePEStufe2.Gesamt = true;
            ePEStufe2.Fuzzy = true;
            ePEStufe2.Name = "Rep. Stufe 2";
            ePEStufe2.Bezeichner = new string[] { "Rep. Stufe 2", "Preisgruppe 2", "Stufe 2" };
            ePE.Untertypen.Add(ePEStufe2);

            UntertypKonfiguration ePEStufe3 = new UntertypKonfiguration();
            ePEStufe3.Verrechnungssatz = true;
            ePEStufe3.Gesamt = true;
            ePEStufe3.Fuzzy = true;
            ePEStufe3.Name = "Rep. Stufe 3";
            ePEStufe3.Bezeichner = new string[] { "Rep. Stufe 3", "Preisgruppe 3", "Stufe 3" };
            ePE.Untertypen.Add(ePEStufe3);

            // Same Pauschalvorgaben node as in the Dat3 paint trees, here attached to the labour
            // root.
            UntertypKonfiguration ePPau = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePPau);
            ePPau.Name = "Pauschalvorgaben";
            ePPau.Dat3TableParsing = false;
            ePPau.Gesamt = true;
            ePPau.Fuzzy = true;
            ePPau.Prozent = false;
            ePPau.Regex = new string[] { ".? ?Pauschalvorgabe.n." };
            ePPau.Bezeichner = new string[] { "+ Pauschalvorgabe(n)" };

            UntertypKonfiguration ePDMS = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePDMS);
            ePDMS.Name = "DMS-Positionen";
            ePDMS.Dat3TableParsing = false;
            ePDMS.Gesamt = true;
            ePDMS.Fuzzy = true;
            ePDMS.Prozent = false;
            ePDMS.Bezeichner = new string[] { "DMS Positionen:" };
            return ksAL;
        }

        /// <summary>
        /// Dat3 labour tree with four trades, each with Dat3TableParsing and Multiple set, plus a
        /// last "Zeitbasis" child. It has no wage-level children and no Pauschal or DMS nodes.
        /// </summary>
        public static UntertypKonfiguration GetArbeitslohnDat3()
        {
            UntertypKonfiguration ksAL = new UntertypKonfiguration();
            ksAL.Name = "Arbeislohn";


      

            UntertypKonfiguration ePKT = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKT);
            ePKT.Dat3TableParsing = true;
            ePKT.Name = "Karosserie";
            ePKT.Fuzzy = true;
            ePKT.Multiple = true;
            ePKT.Regex = new string[] { "Karosse", "rosserie", "kaross?e(rr|rn|n)ie" };
            ePKT.Bezeichner = new string[] { "Karosserie" };


            UntertypKonfiguration ePM = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePM);
            ePM.Name = "Mechanik";
            ePM.Dat3TableParsing = true;
            ePM.Fuzzy = true;
            ePM.Multiple = true;
            ePM.Regex = new string[] { "Mec.{2,5}ik" };
            ePM.Bezeichner = new string[] { "Mechanik" };


            UntertypKonfiguration ePE = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePE);
            ePE.Name = "Elektrik";
            ePE.Dat3TableParsing = true;
            ePE.Fuzzy = true;
            ePE.Multiple = true;
            ePE.Regex = new string[] { "E.ek.((r.)|m)k" };
            ePE.Bezeichner = new string[] { "Elektrik" };

            UntertypKonfiguration lschladefrei = new UntertypKonfiguration();
            ksAL.Untertypen.Add(lschladefrei);
            lschladefrei.Name = "Lackschadenfreie Reparatur";
            lschladefrei.Dat3TableParsing = true;
            lschladefrei.Fuzzy = true;
            lschladefrei.Multiple = true;
            // In "La.ks.hade.fre.e Rep.ratur" each dot stands for one character, so
            // "Lackschadenfreie Reparatur" matches with c, c, n, i and a in those places.
            lschladefrei.Regex = new string[] { "La.ks.hade.fre.e Rep.ratur" };
            lschladefrei.Bezeichner = new string[] { "Lackschadenfreie Reparatur" };

            UntertypKonfiguration ePZeitbasis= new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePZeitbasis);
            ePZeitbasis.Zeitbasis = true;
            ePZeitbasis.Name = "Zeitbasis";

            return ksAL;
        }

        /// <summary>
        /// Same four trades as GetArbeitslohnDat3, but each trade leaves Dat3TableParsing at its
        /// default and instead receives the three column children from AddSubTypeForDat3.
        /// </summary>
        public static UntertypKonfiguration GetArbeitslohnDat3_2()
        {
            UntertypKonfiguration ksAL = new UntertypKonfiguration();
            ksAL.Name = "Arbeislohn";
   
            UntertypKonfiguration ePKT = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKT);
            ePKT.Name = "Karosserie";
            ePKT.Fuzzy = true;
            ePKT.Multiple = true;
            ePKT.Regex = new string[] { "Karosse", "rosserie", "kaross?e(rr|rn|n)ie" };
            ePKT.Bezeichner = new string[] { "Karosserie" };
            AddSubTypeForDat3(ePKT);

            UntertypKonfiguration ePM = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePM);
            ePM.Name = "Mechanik";
            ePM.Fuzzy = true;
            ePM.Multiple = true;
            ePM.Regex = new string[] { "Mec.{2,5}ik" };
            ePM.Bezeichner = new string[] { "Mechanik" };
            AddSubTypeForDat3(ePM);

            UntertypKonfiguration ePE = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePE);
            ePE.Name = "Elektrik";
            ePE.Fuzzy = true;
            ePE.Multiple = true;
            ePE.Regex = new string[] { "E.ek.((r.)|m)k" };
            ePE.Bezeichner = new string[] { "Elektrik" };
            AddSubTypeForDat3(ePE);

            UntertypKonfiguration lschladefrei = new UntertypKonfiguration();
            ksAL.Untertypen.Add(lschladefrei);
            lschladefrei.Name = "Lackschadenfreie Reparatur";
            lschladefrei.Fuzzy = true;
            lschladefrei.Multiple = true;
            lschladefrei.Regex = new string[] { "La.ks.hade.fre.e Rep.ratur" };
            lschladefrei.Bezeichner = new string[] { "Lackschadenfreie Reparatur" };
            AddSubTypeForDat3(lschladefrei);

            UntertypKonfiguration ePZeitbasis = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePZeitbasis);
            ePZeitbasis.Zeitbasis = true;
            ePZeitbasis.Name = "Zeitbasis";

            return ksAL;
        }

        /// <summary>
        /// Appends three children to k.Untertypen in a fixed order: Arbeitszeit, Preis,
        /// Gesamtpreis. Each has Gesamt and Fuzzy set. Every call creates new objects, so nodes are
        /// never shared between parents. It appends and does not clear, so calling it twice on one
        /// node would list each child twice.
        /// </summary>
        private static void AddSubTypeForDat3(UntertypKonfiguration k)
        {
            UntertypKonfiguration AWTypeCJ = new UntertypKonfiguration();
            AWTypeCJ.Gesamt = true;
            AWTypeCJ.Name = "Arbeitszeit";
            AWTypeCJ.Fuzzy = true;
            // The hour, AW and ZE forms are listed side by side; "Summe AW" and "Summe ZE" are
            // totals, not per-unit labels.
            AWTypeCJ.Bezeichner = new string[] { "Arbeitszeit in Stunden", "Arbeitszeit / AW", "Summe AW", "Summe ZE", "Arbeitszeit / ZE" };
            k.Untertypen.Add(AWTypeCJ);

            UntertypKonfiguration PRTypeCJ = new UntertypKonfiguration();
            PRTypeCJ.Gesamt = true;
            PRTypeCJ.Name = "Preis";
            PRTypeCJ.Fuzzy = true;
            PRTypeCJ.Bezeichner = new string[] { "Preis je Stunde", "Preis / AW", "Preis / ZE" };
            k.Untertypen.Add(PRTypeCJ);

            UntertypKonfiguration GPRTypeCJ = new UntertypKonfiguration();
            GPRTypeCJ.Gesamt = true;
            GPRTypeCJ.Name = "Gesamtpreis";
            GPRTypeCJ.Fuzzy = true;
            GPRTypeCJ.Bezeichner = new string[] { "Korr. Gesamtpreis" };
            k.Untertypen.Add(GPRTypeCJ);
        }

        /// <summary>
        /// Builds labels of the form start + " " + code + " " + end for each of the eight codes.
        /// For end 1 it also adds "... I", and for end 2 it also adds "... Z". Example: ("Gesamt",
        /// 1) gives 16 entries, from "Gesamt Kb 1", "Gesamt Kb I" through "Gesamt KR 1", "Gesamt KR
        /// I"; ("LOHN", 3) gives only the 8 numeric ones.
        /// </summary>
        private static string[] CreateKLBezeichner(string start, int end)
        {
            // The order of these codes sets the order of the returned labels; every code gets the
            // same numeric suffix.
            string[] klInd = new string[] {"Kb", "KL", "KI", "Kt", "EL", "ML", "XL", "KR"};
            System.Collections.Generic.List<string> retList = new System.Collections.Generic.List<string>();
            foreach (string klI in klInd)
            {
                retList.Add(start + " " + klI + " " + end);
                // Only 1 and 2 get a letter variant ("I" and "Z"); any other number produces just
                // the numeric label.
                if (end == 1)
                {
                    retList.Add(start + " " + klI + " I");
                }
                else if (end == 2)
                {
                    retList.Add(start + " " + klI + " Z");
                }
            }
            return retList.ToArray();
        }

       /// <summary>
       /// Audatex labour tree: GESAMT KL 1 to 3 and GESAMT, VERMESSEN KL 1 to 3 and two VERMESSEN
       /// nodes, then FIXLOHN and ABZUG, all on one level with Gesamt set. Most nodes set Zeitbasis
       /// and Verrechnungssatz; FIXLOHN sets both to false, and ABZUG leaves them unset.
       /// </summary>
       public static UntertypKonfiguration GetArbeitslohnAudatex()
        {
            UntertypKonfiguration ksAL = new UntertypKonfiguration();
            ksAL.Name = "Arbeislohn";
            ksAL.Zeitbasis = true;


            UntertypKonfiguration ePKL1 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKL1);
            ePKL1.Name = "GESAMT KL 1";
            ePKL1.Zeitbasis = true;
            ePKL1.Verrechnungssatz = true;
            ePKL1.Gesamt = true;
            // In C# source "\\." is the regex "\.", a literal dot. The pattern therefore accepts
            // "GESAMT KL 1", "GESAMT KR.1" and "GESAMT KL.. 1"; only the GESAMT levels have such a
            // pattern, the VERMESSEN levels rely on their labels alone.
            ePKL1.Regex = new string[] { "GESAM. K(R|L)\\.?\\.? ?1" };
            ePKL1.Bezeichner = CreateKLBezeichner("Gesamt", 1);

            UntertypKonfiguration ePKL2 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKL2);
            ePKL2.Name = "GESAMT KL 2";
            ePKL2.Zeitbasis = true;
            ePKL2.Verrechnungssatz = true;
            ePKL2.Gesamt = true;
            ePKL2.Regex = new string[] { "GESAM. K(R|L)\\.?\\.? ?2" };
            ePKL2.Bezeichner = CreateKLBezeichner("Gesamt", 2);

            UntertypKonfiguration ePKL3 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKL3);
            ePKL3.Name = "GESAMT KL 3";
            ePKL3.Zeitbasis = true;
            ePKL3.Verrechnungssatz = true;
            ePKL3.Gesamt = true;
            ePKL3.Regex = new string[] { "GESAM. K(R|L)\\.?\\.? ?3" };
            ePKL3.Bezeichner = CreateKLBezeichner("Gesamt", 3);

            UntertypKonfiguration ePKL4 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePKL4);
            ePKL4.Name = "GESAMT";
            ePKL4.Zeitbasis = true;
            ePKL4.Verrechnungssatz = true;
            ePKL4.Gesamt = true;
            // The plain "Gesamt" label is also the first word of every label generated for the
            // three levels above.
            ePKL4.Bezeichner = new string[] { "Gesamt" };

            UntertypKonfiguration ePVKL1 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePVKL1);
            ePVKL1.Name = "VERMESSEN KL 1";
            ePVKL1.Zeitbasis = true;
            ePVKL1.Verrechnungssatz = true;
            ePVKL1.Gesamt = true;
            ePVKL1.Bezeichner = CreateKLBezeichner("Vermessen", 1);

            UntertypKonfiguration ePVKL2 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePVKL2);
            ePVKL2.Name = "VERMESSEN KL 2";
            ePVKL2.Zeitbasis = true;
            ePVKL2.Verrechnungssatz = true;
            ePVKL2.Gesamt = true;
            ePVKL2.Bezeichner = CreateKLBezeichner("Vermessen", 2);

            UntertypKonfiguration ePVKL3 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePVKL3);
            ePVKL3.Name = "VERMESSEN KL 3";
            ePVKL3.Zeitbasis = true;
            ePVKL3.Verrechnungssatz = true;
            ePVKL3.Gesamt = true;
            ePVKL3.Bezeichner = CreateKLBezeichner("Vermessen", 3);

            UntertypKonfiguration ePVKL4 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePVKL4);
            ePVKL4.Name = "VERMESSEN";
            ePVKL4.Zeitbasis = true;
            ePVKL4.Verrechnungssatz = true;
            ePVKL4.Gesamt = true;
            // ePVKL4 and ePVKL5 are built with the same Name, flags and single label "VERMESSEN".
            ePVKL4.Bezeichner = new string[] { "VERMESSEN" };

            UntertypKonfiguration ePVKL5 = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePVKL5);
            ePVKL5.Name = "VERMESSEN";
            ePVKL5.Zeitbasis = true;
            ePVKL5.Verrechnungssatz = true;
            ePVKL5.Gesamt = true;
            ePVKL5.Bezeichner = new string[] { "VERMESSEN" };

            UntertypKonfiguration ePFixlohn = new UntertypKonfiguration();
            ksAL.Untertypen.Add(ePFixlohn);
            ePFixlohn.Name = "FIXLOHN";
            ePFixlohn.Zeitbasis = false;
            ePFixlohn.Verrechnungssatz = false;
            ePFixlohn.Gesamt = true;
            // The four patterns each allow one different character to vary: "FI.LOHN", "FIXLO.N",
            // and ".XLOHN" with the first two letters reduced to any one character.
            ePFixlohn.Regex = new string[] { "FIXLOHN", "FI.LOHN", "FIXLO.N", ".XLOHN" };
            ePFixlohn.Bezeichner = new string[] { "FIXLOHN" };

            UntertypKonfiguration PAbschlag = new UntertypKonfiguration();
            ksAL.Untertypen.Add(PAbschlag);
            PAbschlag.Name = "ABZUG";
            PAbschlag.Prozent = true;
            PAbschlag.Gesamt = true;
            PAbschlag.Fuzzy = true;
            // The label "LOHNABZUG" contains "LOHN", which is also the end of "FIXLOHN"'s label
            // family; the Audatex paint tree repeats this ABZUG node.
            PAbschlag.Bezeichner = new string[] { "LOHNABZUG" };

            return ksAL;
        }

        /// <summary>
        /// Audatex paint tree: ARBEITSLOHN, Lackiermaterial, Gesamt, FIXLOHN and ABZUG at one
        /// level, without nested children. The last two nodes are configured the same as in
        /// GetArbeitslohnAudatex.
        /// </summary>
        public static UntertypKonfiguration GetLackierungAudatex()
        {


            UntertypKonfiguration ksLack = new UntertypKonfiguration();
            ksLack.Name = "Lackierung";
            ksLack.Zeitbasis = true;

            UntertypKonfiguration ePLohn = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePLohn);
            ePLohn.Name = "ARBEITSLOHN";
            ePLohn.Zeitbasis = true;
            ePLohn.Verrechnungssatz = true;
            ePLohn.Gesamt = true;
            ePLohn.Fuzzy = true;
            ePLohn.Bezeichner = new string[] { "ARBEITSLOHN", "Arbeitskosten"};

            UntertypKonfiguration ePLackmaterial = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePLackmaterial);
            ePLackmaterial.Name = "Lackiermaterial";
            ePLackmaterial.Zeitbasis = true;
            ePLackmaterial.Prozent = true;
            ePLackmaterial.Verrechnungssatz = true;
            ePLackmaterial.Gesamt = true;
            ePLackmaterial.Bezeichner = new string[] { "LACKIERMATERIAL", "Materialkosten"};
            ePLackmaterial.Fuzzy = true;


            // Gesamt sets Zeitbasis to false but Prozent and Verrechnungssatz to true, and has no
            // Fuzzy.
            UntertypKonfiguration ePGesamt = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePGesamt);
            ePGesamt.Name = "Gesamt";
            ePGesamt.Zeitbasis = false;
            ePGesamt.Prozent = true;
            ePGesamt.Gesamt = true;
            ePGesamt.Verrechnungssatz = true;
            ePGesamt.Bezeichner = new string[] { "GESAMT" };

            UntertypKonfiguration ePFixlohn = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePFixlohn);
            ePFixlohn.Name = "FIXLOHN";
            ePFixlohn.Zeitbasis = false;
            ePFixlohn.Verrechnungssatz = false;
            ePFixlohn.Gesamt = true;
            ePFixlohn.Regex = new string[] { "FIXLOHN", "FI.LOHN", "FIXLO.N", ".XLOHN" };
            ePFixlohn.Bezeichner = new string[] { "FIXLOHN" };

            UntertypKonfiguration PAbschlag = new UntertypKonfiguration();
            ksLack.Untertypen.Add(PAbschlag);
            PAbschlag.Name = "ABZUG";
            PAbschlag.Prozent = true;
            PAbschlag.Gesamt = true;
            PAbschlag.Fuzzy = true;
            PAbschlag.Bezeichner = new string[] { "LOHNABZUG" };
            return ksLack;
        }

        /// <summary>
        /// Audatex extra-cost tree. The root carries its own "NEBENKOSTEN" label, and
        /// Hohlraumkonservierung and Unterbodenschutz each hold five children: three wage levels
        /// from CreateKLBezeichner, a plain "LOHN" and "Material". Other items such as Polieren,
        /// Vermessen and FIXLOHN have no children.
        /// </summary>
        public static UntertypKonfiguration GetNebenkostenAudatex()
        {


            UntertypKonfiguration ksNeben = new UntertypKonfiguration();
            // Of all the roots built here, only the two Nebenkosten roots set a Bezeichner.
            ksNeben.Bezeichner = new string[] { "NEBENKOSTEN" };
            ksNeben.Name = "Nebenkosten";
            ksNeben.Zeitbasis = true;




            UntertypKonfiguration ePSumSonst = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePSumSonst);
            ePSumSonst.Name = "Summe Sonstiges";
            ePSumSonst.Zeitbasis = true;
            ePSumSonst.Verrechnungssatz = false;
            ePSumSonst.Gesamt = true;
            ePSumSonst.Bezeichner = new string[] { "SUMME SONSTIGES" };

            UntertypKonfiguration ePAllgNeben = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgNeben);
            ePAllgNeben.Name = "Hohlraumkonservierung";
            ePAllgNeben.Zeitbasis = true;
            ePAllgNeben.Verrechnungssatz = true;
            ePAllgNeben.Gesamt = true;
            ePAllgNeben.Fuzzy = true;
            ePAllgNeben.Regex = new string[] { ".hlraumkonservierung" };
            ePAllgNeben.Bezeichner = new string[] { "Hohlraumkonserv.", "Hohlraumkonservierung" };

            // ePAllgNebenKl is reused for all five children; each new instance is added to
            // ePAllgNeben.Untertypen before being filled, so the list holds five separate objects.
            UntertypKonfiguration ePAllgNebenKl = new UntertypKonfiguration();
            ePAllgNeben.Untertypen.Add(ePAllgNebenKl);
            ePAllgNebenKl.Name = "LOHN KL 1";
            ePAllgNebenKl.Zeitbasis = false;
            ePAllgNebenKl.Prozent = false;
            ePAllgNebenKl.Gesamt = true;
            ePAllgNebenKl.Verrechnungssatz = true;
            ePAllgNebenKl.Bezeichner = CreateKLBezeichner("LOHN", 1);

            ePAllgNebenKl = new UntertypKonfiguration();
            ePAllgNeben.Untertypen.Add(ePAllgNebenKl);
            ePAllgNebenKl.Name = "LOHN KL 2";
            ePAllgNebenKl.Zeitbasis = false;
            ePAllgNebenKl.Prozent = false;
            ePAllgNebenKl.Gesamt = true;
            ePAllgNebenKl.Verrechnungssatz = true;
            ePAllgNebenKl.Bezeichner = CreateKLBezeichner("LOHN", 2);


            ePAllgNebenKl = new UntertypKonfiguration();
            ePAllgNeben.Untertypen.Add(ePAllgNebenKl);
            ePAllgNebenKl.Name = "LOHN KL 3";
            ePAllgNebenKl.Zeitbasis = false;
            ePAllgNebenKl.Prozent = false;
            ePAllgNebenKl.Gesamt = true;
            ePAllgNebenKl.Verrechnungssatz = true;
            ePAllgNebenKl.Bezeichner = CreateKLBezeichner("LOHN", 3);

            ePAllgNebenKl = new UntertypKonfiguration();
            ePAllgNeben.Untertypen.Add(ePAllgNebenKl);
            ePAllgNebenKl.Name = "Lohn";
            ePAllgNebenKl.Zeitbasis = false;
            ePAllgNebenKl.Prozent = false;
            ePAllgNebenKl.Gesamt = true;
            ePAllgNebenKl.Verrechnungssatz = true;
            // The plain "LOHN" label also begins every label from CreateKLBezeichner("LOHN", n) on
            // the three siblings before it.
            ePAllgNebenKl.Bezeichner = new string[] { "LOHN" };

            ePAllgNebenKl = new UntertypKonfiguration();
            ePAllgNeben.Untertypen.Add(ePAllgNebenKl);
            ePAllgNebenKl.Name = "Material";
            ePAllgNebenKl.Zeitbasis = false;
            ePAllgNebenKl.Prozent = false;
            ePAllgNebenKl.Gesamt = true;
            ePAllgNebenKl.Verrechnungssatz = false;
            // The Material child under Hohlraumkonservierung excludes the Unterbodenschutz
            // pattern, and the one under Unterbodenschutz excludes "HOHLRAUM"; each names the
            // other group.
            ePAllgNebenKl.BadRegex = new string[] { "UNTERBODENS.?.?.?.?.?TZ" };
            ePAllgNebenKl.Bezeichner = new string[] { "Material" };

            UntertypKonfiguration ePAllgPoli = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgPoli);
            ePAllgPoli.Name = "Polieren";
            ePAllgPoli.Zeitbasis = false;
            ePAllgPoli.Prozent = false;
            ePAllgPoli.Gesamt = true;
            ePAllgPoli.Verrechnungssatz = false;
            // "Po(l|i).e.en" accepts "l" or "i" as the third letter and any character in two
            // places: "Polieren" matches as Po, l, i, e, r, en.
            ePAllgPoli.Regex = new string[] { "Po(l|i).e.en" };
            ePAllgPoli.Bezeichner = new string[] { "Polieren" };

            UntertypKonfiguration ePAllgUnterboden = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgUnterboden);
            ePAllgUnterboden.Name = "Unterbodenschutz";
            ePAllgUnterboden.Zeitbasis = true;
            ePAllgUnterboden.Verrechnungssatz = true;
            ePAllgUnterboden.Gesamt = true;
            // ".?.?.?.?.?" allows zero to five characters between "UNTERBODENS" and "TZ":
            // "UNTERBODENSCHUTZ" uses three ("CHU").
            ePAllgUnterboden.Regex = new string[] { "UNTERBODENS.?.?.?.?.?TZ" };
            ePAllgUnterboden.Bezeichner = new string[] { "Unterbodenschutz" };


            UntertypKonfiguration ePAllgUnterbodenKl = new UntertypKonfiguration();
            ePAllgUnterboden.Untertypen.Add(ePAllgUnterbodenKl);
            ePAllgUnterbodenKl.Name = "LOHN KL 1";
            ePAllgUnterbodenKl.Zeitbasis = false;
            ePAllgUnterbodenKl.Prozent = false;
            ePAllgUnterbodenKl.Gesamt = true;
            ePAllgUnterbodenKl.Verrechnungssatz = true;
            ePAllgUnterbodenKl.Bezeichner = CreateKLBezeichner("LOHN", 1);

            ePAllgUnterbodenKl = new UntertypKonfiguration();
            ePAllgUnterboden.Untertypen.Add(ePAllgUnterbodenKl);
            ePAllgUnterbodenKl.Name = "LOHN KL 2";
            ePAllgUnterbodenKl.Zeitbasis = false;
            ePAllgUnterbodenKl.Prozent = false;
            ePAllgUnterbodenKl.Gesamt = true;
            ePAllgUnterbodenKl.Verrechnungssatz = true;
            ePAllgUnterbodenKl.Bezeichner = CreateKLBezeichner("LOHN", 2);


            ePAllgUnterbodenKl = new UntertypKonfiguration();
            ePAllgUnterboden.Untertypen.Add(ePAllgUnterbodenKl);
            ePAllgUnterbodenKl.Name = "LOHN KL 3";
            ePAllgUnterbodenKl.Zeitbasis = false;
            ePAllgUnterbodenKl.Prozent = false;
            ePAllgUnterbodenKl.Gesamt = true;
            ePAllgUnterbodenKl.Verrechnungssatz = true;
            ePAllgUnterbodenKl.Bezeichner = CreateKLBezeichner("LOHN", 3);

            ePAllgUnterbodenKl = new UntertypKonfiguration();
            ePAllgUnterboden.Untertypen.Add(ePAllgUnterbodenKl);
            ePAllgUnterbodenKl.Name = "Lohn";
            ePAllgUnterbodenKl.Zeitbasis = false;
            ePAllgUnterbodenKl.Prozent = false;
            ePAllgUnterbodenKl.Gesamt = true;
            ePAllgUnterbodenKl.Verrechnungssatz = true;
            ePAllgUnterbodenKl.Bezeichner = new string[] { "LOHN" };

            ePAllgUnterbodenKl = new UntertypKonfiguration();
            ePAllgUnterboden.Untertypen.Add(ePAllgUnterbodenKl);
            ePAllgUnterbodenKl.Name = "Material";
            ePAllgUnterbodenKl.Zeitbasis = false;
            ePAllgUnterbodenKl.Prozent = false;
            ePAllgUnterbodenKl.Gesamt = true;
            ePAllgUnterbodenKl.Verrechnungssatz = false;
            ePAllgUnterbodenKl.BadRegex = new string[] { "HOHLRAUM" };
            ePAllgUnterbodenKl.Bezeichner = new string[] { "Material" };


            UntertypKonfiguration ePAllgKDS = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgKDS);
            ePAllgKDS.Name = "Klebe-/Dichtmaterial";
            ePAllgKDS.Zeitbasis = true;
            ePAllgKDS.Verrechnungssatz = true;
            ePAllgKDS.Gesamt = true;
            // The first pattern accepts "m" or "rn" and zero to three characters between "lebe"
            // and "dicht". The second allows one or two characters between "KLEBE" and "DICHT" and
            // makes the last letter after "MATERIA" optional.
            ePAllgKDS.Regex = new string[] { "lebe.?.?.?dicht(m|rn)aterial" , "KLEBE..?DICHTMATERIA.?" };
            ePAllgKDS.Bezeichner = new string[] { "Klebe-/Dichtmaterial" };


            UntertypKonfiguration ePAllgFV = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgFV);
            ePAllgFV.Name = "Fahrzeugverbringung";
            ePAllgFV.Zeitbasis = false;
            ePAllgFV.Verrechnungssatz = false;
            ePAllgFV.Gesamt = true;
            ePAllgFV.Fuzzy = true;
            ePAllgFV.Bezeichner = new string[] { "Fahrzeugverbringung" };

            UntertypKonfiguration ePAllgVermessen = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgVermessen);
            ePAllgVermessen.Name = "Vermessen";
            ePAllgVermessen.Zeitbasis = true;
            ePAllgVermessen.Verrechnungssatz = true;
            ePAllgVermessen.Gesamt = true;
            ePAllgVermessen.Fuzzy = true;
            // ".?ver(m|(rn))essen" matches "vermessen" and "verrnessen", with one optional leading
            // character such as "V".
            ePAllgVermessen.Regex = new string[] { ".?ver(m|(rn))essen" };
            ePAllgVermessen.Bezeichner = new string[] { "VERMESSEN" };

            UntertypKonfiguration ePAllgBeschaffung = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgBeschaffung);
            ePAllgBeschaffung.Name = "Beschaffung";
            ePAllgBeschaffung.Zeitbasis = false;
            ePAllgBeschaffung.Verrechnungssatz = false;
            ePAllgBeschaffung.Gesamt = true;
            ePAllgBeschaffung.Fuzzy = true;
            // "bescha..u(n|ri)g" needs two characters before "u" and accepts "n" or "ri" before
            // "g": "beschaffung" uses "ff" and "n".
            ePAllgBeschaffung.Regex = new string[] { "bescha..u(n|ri)g" };
            ePAllgBeschaffung.Bezeichner = new string[] { "BESCHAFFUNG" };

            UntertypKonfiguration ePAllgKorr = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePAllgKorr);
            ePAllgKorr.Name = "KORROSIONSSCHUTZ (Material)";
            ePAllgKorr.Zeitbasis = false;
            ePAllgKorr.Verrechnungssatz = false;
            ePAllgKorr.Gesamt = true;
            ePAllgKorr.Fuzzy = true;
            // The escaped parentheses "\\(" and "\\)" make the brackets optional literal
            // characters, so both "KORROSIONSSCHUTZ (MATERIAL)" and "KORROSIONSSCHUTZ MATERIAL"
            // match.
            ePAllgKorr.Regex = new string[] { "KORROSIONSSCHUTZ ?\\(?MATERIAL\\)?" };
            ePAllgKorr.Bezeichner = new string[] { "KORROSIONSSCHUTZ (MATERIAL)" };

            UntertypKonfiguration ePFixlohn = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePFixlohn);
            ePFixlohn.Name = "FIXLOHN";
            ePFixlohn.Zeitbasis = false;
            ePFixlohn.Verrechnungssatz = false;
            ePFixlohn.Gesamt = true;
            ePFixlohn.Regex = new string[] { "FIXLOHN", "FI.LOHN", "FIXLO.N", ".XLOHN" };
            ePFixlohn.Bezeichner = new string[] { "FIXLOHN" };

            return ksNeben;
        }

        /// <summary>
        /// Dat extra-cost tree: a root labelled "NEBENKOSTEN" with a single Einzelaufstellung
        /// child. That child is set the same way as the one in GetErsatzteileDat, although the
        /// variable is named ePSumSonst.
        /// </summary>
        public static UntertypKonfiguration GetNebenkostenDat()
        {

            UntertypKonfiguration ksNeben = new UntertypKonfiguration();
            ksNeben.Bezeichner = new string[] { "NEBENKOSTEN" };
            ksNeben.Name = "Nebenkosten";
            ksNeben.Zeitbasis = true;




            UntertypKonfiguration ePSumSonst = new UntertypKonfiguration();
            ksNeben.Untertypen.Add(ePSumSonst);
            ePSumSonst.Name = "Einzelaufstellung";
            ePSumSonst.SearchInNextLine = false;
            ePSumSonst.Gesamt = true;
            ePSumSonst.Fuzzy = true;
            ePSumSonst.Prozent = false;
            ePSumSonst.Bezeichner = new string[] { "Einzelaufstellung", "Lt. Einzelaufstellung" };

            return ksNeben;
        }


        /// <summary>
        /// Audatex spare-parts tree: Ersatzteile, Aufschlag, Kleinersatzteile, Schwemm-Material and
        /// ABZUG. Only Schwemm-Material has a Regex, and the root sets no Zeitbasis.
        /// </summary>
        public static UntertypKonfiguration GetErsatzteileAudatex()
        {
            UntertypKonfiguration ksErs = new UntertypKonfiguration();
            ksErs.Name = "Ersatzteile";

            

            // The variable is named ePLackmaterial, but this node is the "Ersatzteile" child with
            // the label "ERSATZTEILE".
            UntertypKonfiguration ePLackmaterial = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePLackmaterial);
            ePLackmaterial.Name = "Ersatzteile";
            ePLackmaterial.Gesamt = true;
            ePLackmaterial.Fuzzy = true;
            ePLackmaterial.Bezeichner = new string[] { "ERSATZTEILE" };

            UntertypKonfiguration ePUPE = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePUPE);
            ePUPE.Name = "Aufschlag";
            ePUPE.Prozent = true;
            ePUPE.Gesamt = true;
            ePUPE.Fuzzy = true;
            ePUPE.Bezeichner = new string[] { "Aufschlag" };

            UntertypKonfiguration ePKlerTeile = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePKlerTeile);
            ePKlerTeile.Name = "Kleinersatzteile";
            ePKlerTeile.Prozent = true;
            ePKlerTeile.Gesamt = true;
            ePKlerTeile.Fuzzy = true;
            ePKlerTeile.Bezeichner = new string[] { "Kleinersatzteile" };

            UntertypKonfiguration ePUPEMM = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePUPEMM);
            ePUPEMM.Name = "Schwemm-Material";
            ePUPEMM.Prozent = false;
            ePUPEMM.Gesamt = true;
            ePUPEMM.Fuzzy = true;
            ePUPEMM.Bezeichner = new string[] { "Schwemm-Material" };
            // The group "(—|-)" accepts either a long dash or a plain hyphen, with optional spaces
            // around it, and ".?" allows one extra or changed character in three places.
            ePUPEMM.Regex = new string[] { "SCH.?e.?M ?(—|-) ?MAT.?RIAL" };
            

            UntertypKonfiguration ePAbschlag = new UntertypKonfiguration();
            ksErs.Untertypen.Add(ePAbschlag);
            ePAbschlag.Name = "ABZUG";
            ePAbschlag.Prozent = true;
            ePAbschlag.Gesamt = true;
            ePAbschlag.Fuzzy = true;
            ePAbschlag.Bezeichner = new string[] { "ABZUG" };

            return ksErs;
        }

        /// <summary>
        /// Audatex paint-time tree. The root sets Multiple and turns AnalyzeAzt off, while its two
        /// children, FAKTOR and Gesamt Lackierzeit, turn AnalyzeAzt on. The root has no Zeitbasis
        /// and no labels.
        /// </summary>
        public static UntertypKonfiguration GetLackierungAZTAudatex()
        {


            UntertypKonfiguration ksLack = new UntertypKonfiguration();
            ksLack.Name = "Lackierung AZT";
            
            ksLack.AnalyzeAzt = false;
            ksLack.Multiple = true;

            UntertypKonfiguration ePLohn = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePLohn);
            ePLohn.Name = "FAKTOR";
            ePLohn.AnalyzeAzt = true;
            ePLohn.Bezeichner = new string[] { "FAKTOR" };
            ePLohn.Fuzzy = true;

            UntertypKonfiguration ePErge = new UntertypKonfiguration();
            ksLack.Untertypen.Add(ePErge);
            ePErge.Name = "Gesamt Lackierzeit";
            ePErge.AnalyzeAzt = true;
            ePErge.Bezeichner = new string[] { "Gesamt Lackierzeit" };
            // "Gesa.?.?t ?Lack.?erze.?t" allows up to two characters before the "t" of "Gesamt",
            // an optional space, and one optional character in "Lack?er" and "ze?t", so "Gesamt
            // Lackierzeit" matches.
            ePErge.Regex = new string[] { "Gesa.?.?t ?Lack.?erze.?t" };
            ePErge.Fuzzy = true;
            ePErge.Multiple = true;


            return ksLack;
        }
    }
}
