/*
 * Decides from OCR page text, and as a fallback from a file name, whether a document comes from a
 * given source or has a given layout. IsDms maps a key string to one private detector and needs a
 * MultiPageResultReader to use it; the public single-page checks are called directly by other
 * code. Each detector counts how many of its marker phrases occur in a page's FullText using
 * case-sensitive Contains, then compares that count with its own threshold. The multi-page
 * detectors judge each page alone and return on the first page that passes. IgnoreLine instead
 * filters single text lines with regular expressions.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Helpers;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.LineItems
{
    public static class SimpleDmsChecker
    {
        /// <summary>
        /// Keys are compared exactly and case-sensitively. A known key with a null reader falls
        /// through to the file-name check, just as an unknown key does. That check returns true
        /// only when fileName is non-empty and contains dms, e.g. key ABC with file scan_ABC_01.pdf
        /// gives true. page matters only for the page-specific keys; with the default -1 they match
        /// only a page whose number is -1.
        /// </summary>
        public static bool IsDms(string dms, string fileName, MultiPageResultReader reader = null, int page = -1)
        {
            if ("Mibag" == dms && reader != null)
            {
                return IsMibag(reader);
            }
            if ("Polygon" == dms && reader != null)
            {
                return IsPolygon(reader);
            }
            if ("MBS" == dms && reader != null)
            {
                return IsMbs(reader);
            }
            if ("BMW" == dms && reader != null)
            {
                return IsBmw(reader);
            }
            if ("Vaudis" == dms && reader != null)
            {
                return IsVaudis(reader);
            }
            if ("Audi" == dms && reader != null)
            {
                return IsAudi(reader);
            }
            if ("Bradeto" == dms && reader != null)
            {
                return IsBradeto(reader);
            }
            if ("Bradeto2" == dms && reader != null)
            {
                return IsBradeto2(reader);
            }
            if ("ATU_Auftragsbestätigung" == dms && reader != null)
            {
                return IsAtuAuftrag(reader, page);
            }
            if ("Email_Sparkasse" == dms && reader != null)
            {
                return IsSparkassenEmail(reader, page);
            }
            if ("ATU_Abtretung" == dms && reader != null)
            {
                return IsAtuAbtretung(reader, page);
            }
            if ("ATU" == dms && reader != null)
            {
                return IsATU(reader);
            }
            // This key examines only the page returned by GetPage, and the page-one check yields
            // false when that is null.
            if ("Sprint_Seite1" == dms && reader != null)
            {
                return IsSprintPageOne(reader.GetPage(page));
            }
            if ("Sprint" == dms && reader != null)
            {
                return IsSprint(reader);
            }
            if (string.IsNullOrEmpty(fileName))
                return false;

            // Contains is case-sensitive here too, so key abc does not match a file name holding
            // ABC.
            if (!fileName.Contains(dms))
                return false;

            return true;
        }

        /// <summary>
        /// Only pages whose Page equals page are examined. One such page needs at least two of the
        /// five phrases, e.g. the second and third alone give 2 and return true. With no such page
        /// the result is false.
        /// </summary>
        private static bool IsAtuAbtretung(MultiPageResultReader reader, int page)
        {
            string[] toSearchFors = new[]
                {
                    "Reparaturkosten -Übernahmebestätigung",
                    "Schadendirektabwicklung",
                    "Art der Beschädigung",
                    "Versicherungs-Mitarbeiter ..:",
                    "Überschrift -Legende"
                };

            // The count restarts for each page, so phrases found on different pages are never
            // added together.
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                if (ocrPage.Page != page)
                    continue;

                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {
                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 2)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The page filter is the same, but at least four of the five phrases are needed, so the
        /// four label phrases alone reach 4 and pass.
        /// </summary>
        private static bool IsSparkassenEmail(MultiPageResultReader reader, int page)
        {
            string[] toSearchFors = new[]
                {
                    "An :",
                    "Von :",
                    "Datum :",
                    "Thema :",
                    "auto-schaden@sparkassenversicherung.de"
                };

            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                if (ocrPage.Page != page)
                    continue;

                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {
                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 4)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if any page numbered page passes the single-page overload below.
        /// </summary>
        public static bool IsAtuAuftrag(MultiPageResultReader reader, int page)
        {
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                if (ocrPage.Page != page)
                    continue;

                if (IsAtuAuftrag(ocrPage))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// There are three ways to pass: at least seven matches among the listed phrases, or the
        /// order-confirmation heading together with the brand spelling and "Montage am", or the
        /// same trio with the brand variant whose last character is the digit 0.
        /// </summary>
        public static bool IsAtuAuftrag(SinglePageResultReader singlePageResultReader)
        {
            string[] toSearchFors = new[]
                {
                    "Auftragsbestätigung",
                    "Center -Bearbeiter:"  ,
                    "Datum/Zeit:",
                    "Feinstaubplakette:",
                    "Selbstbeteiligung:",
                    "Vers.-Scheinnr.:",
                    "Center -Bearbeiter:"  ,
                    "FIN:" ,
                    "A.T.U",
                    "in der Zentrale",
                    "19,00% MwSt",
                    "KM -Stand:"
                };
            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {

                if (singlePageResultReader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
            }
            if (cnt >= 7)
                return true;

            if (singlePageResultReader.FullText.Contains("Auftragsbestätigung") && singlePageResultReader.FullText.Contains("A.T.U") && singlePageResultReader.FullText.Contains("Montage am"))
            {
                return true;

            }
            if (singlePageResultReader.FullText.Contains("Auftragsbestätigung") && singlePageResultReader.FullText.Contains("A.T.0") && singlePageResultReader.FullText.Contains("Montage am"))
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Each page is counted on its own, so two phrases split across two pages do not pass.
        /// </summary>
        private static bool IsBmw(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "1.Zul:",
                    "Uhrzeit..:",
                    "AW/T-Nr.",
                    "AW/Menge",
                    "Job: A",
                    "Job: B",
                    "Job: C",
                    "Job: D",
                    "Job: E",
                    "Job: F"
                };
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }

                if (ocrPage.FullText.Contains("Uhrzeit..:n"))
                    return true;
                // Two hits on one page suffice, and each Job entry counts separately, so "Job: A"
                // and "Job: B" alone reach 2.
                if (cnt >= 2)
                {
                    return true;
                }
            }

            return false;

        }

        private static bool IsBradeto(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Bradeto-Benz",
                    "**Festpreis**",
                    "angenommen durch",
                    "AW-Nummer Lohnarbeiten",
                    "KD -NR. Rechnung",
                    "Summe Aktionen / Pakete:",
                    "ohne gesonderte Berechnung",
                    "Zu berechnende AW-Anzahl:"
                };

            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }

                // These two phrases are also in the list but pass on their own, so the count
                // decides only for pages without them.
                if (ocrPage.FullText.Contains("AW-Nummer Lohnarbeiten"))
                    return true;

                if (ocrPage.FullText.Contains("ohne gesonderte Berechnung"))
                    return true;

                if (cnt >= 2)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// The heading alone passes. Otherwise two of the nine phrases on the same page are needed.
        /// </summary>
        private static bool IsVaudis(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "AUFTRAGSBESTÄTIGUNG/RECHNUNG",
                    "USt.-Code:",
                    "USt.-Basis:",
                    "Amtl. Kennzeichen  Typ/Modell",
                    "Bel Zahlung bitte Rechnungs-Nr.",
                    "Arbeitspreis Material/Fahrzeug",
                    "Agenturware It. Rg.",
                    "Leistungserbringungsdatum:",
                    "Typ/Modell Fahrzeug"
                };

            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }

                if (ocrPage.FullText.Contains("AUFTRAGSBESTÄTIGUNG/RECHNUNG"))
                    return true;

                if (cnt >= 2)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Needs six hits on a single page. Several entries are substrings of others, so one word
        /// can count more than once, e.g. a page containing "Steuerbasis" counts both "Steuer" and
        /// "Steuerbasis".
        /// </summary>
        private static bool IsAudi(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Steuer",
                    "Menge/",
                    "Bezeichnung",
                    "Arbeitsposition/",
                    "Steuerbasis",
                    "Teilenummer",
                    "Steuer-",
                    "km -Stand",
                    "Modellschlüssel",
                    "Fzg.-",
                    "Audi",
                    "arbeiter",
                    "Amtl.",
                    "Kundenoriginal",
                    "Original für Kunde",
                    "Altwert"
                };
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 6)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Any one of the four spellings on any page is enough.
        /// </summary>
        private static bool IsATU(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "AUTO-TEILE-UNGER",
                    "A.T.U.",
                    "A.T.0",
                    "Auto -Teile -Unger"
                };
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 1)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Two of the seven phrases on one page are required.
        /// </summary>
        private static bool IsBradeto2(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "AMTL.KENNZ.",
                    "FAHRZEUG-IDENT.NR",
                    "VERW.MATERIAL",
                    "Bradeto-Benz",
                    "REP. -AUFTRAGS -NR",
                    "DURCHGEFÜHRTE ARBEITEN",
                    "PREISGR."
                };

            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 2)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Delegates to the single-page overload and returns true on the first page that passes.
        /// </summary>
        private static bool IsSprint(MultiPageResultReader reader)
        {
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                if (IsSprint(ocrPage))
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Any one of the six strings on the page is enough.
        /// </summary>
        private static bool IsSprint(SinglePageResultReader singlePageResultReader)
        {
            string[] toSearchFors = new[]
                {
                    "DE 154 032 345",
                    "0221 96 68 110",
                    "www.sprint.de",
                    "Sprint Sanierung GmbH",
                    "HRB 28662",
                    "0E41360501050003409869"
                };
            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {

                if (singlePageResultReader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
            }
            if (cnt >= 1)
                return true;

            return false;

        }

        /// <summary>
        /// Both flags may be true, and a match by either pattern returns true. Null or empty text
        /// always gives false.
        /// </summary>
        public static bool IgnoreLine(string text, bool isSprint, bool isPolygon)
        {
            // This pattern must match the whole line: an optional leading space, an optional
            // three-digit number and a space, then only letters A–Z and spaces, a space, an amount
            // with two decimals, and optionally EUR. For example "123 ARBEITSLOHN 1.234,56 EUR"
            // matches, while a description holding a digit, hyphen or umlaut does not.
            if (isSprint && !string.IsNullOrEmpty(text))
            {
                if (Regex.IsMatch(text, @"^ ?(\d{3} )?[A-Z ]* (\d\.?)?\d{1,3}[,.]\d{2}( ?EUR)?$", RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            // This pattern is anchored only at the start: "Ti", one of t, l or i, "e", one of t, l
            // or i, an optional space and a digit. So "Titel 3 ..." and "Tilel3" both match, in
            // any case, whatever follows.
            if (isPolygon && !string.IsNullOrEmpty(text))
            {
                if (Regex.IsMatch(text, @"^ ?Ti(t|l|i)e(t|l|i) ?\d", RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// A null page yields false. Otherwise the page must first pass the single-page source
        /// check and then contain any one of the three page-one phrases.
        /// </summary>
        private static bool IsSprintPageOne(SinglePageResultReader singlePageResultReader)
        {
            if (singlePageResultReader == null)
                return false;

            if (IsSprint(singlePageResultReader))
            {
                string[] toSearchFors = new[]
                    {
                        "Leistungsübersicht",
                        "Seite 1 von",
                        "Abtretung:"
                    };
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (singlePageResultReader.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both casings are listed because Contains is case-sensitive. One hit on any page
        /// suffices.
        /// </summary>
        private static bool IsPolygon(MultiPageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Polygonvatro",
                    "POLYGONVATRO",
                };

            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 1)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// One hit on any page suffices. The first entry includes a trailing space, so it counts
        /// only where the text continues with a space.
        /// </summary>
        private static bool IsMbs(MultiPageResultReader reader)
        {
            string[] toSearchFors =
                {
                    "www.mbs-service.net ",
                    "MB5 100x in Deutschland",
                    "MB5 100x in Deutschland",
                    "MBS Schadenmanagement",
                    "MBS GmbH -",
                    "@mbs-service.de"
                };
            foreach (SinglePageResultReader page in reader.OcrPages)
            {
                int cnt = 0;

                foreach (string toSearchFor in toSearchFors)
                {

                    if (page.FullText.Contains(toSearchFor))
                    {

                        cnt++;
                    }
                }

                if (cnt >= 1)
                {
                    return true;
                }
            }
            return false;

        }


        /// <summary>
        /// Needs at least four of the twelve header labels, German or English, e.g. "Von:", "An:",
        /// "Gesendet:" and "Betreff:" give 4. Matching is case-sensitive, so "from:" does not
        /// count.
        /// </summary>
        public static bool IsEmail(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "Von:",
                "An:",
                "Gesendet:",
                "Anlagen:",
                "Anlage(n):",
                "Anlage:",
                "Betreff:",
                "From:",
                "To:",
                "Subject:",
                "Attachments:",
                "[mailto:",
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 4;
        }

        /// <summary>
        /// Needs one phrase from each list: the report-order heading with or without umlaut, and
        /// the name phrase in either casing.
        /// </summary>
        public static bool IsAuftragAlteLeipziger(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "Auftrag Prüfbericht",
                "Auftrag Prufbericht",
            };

            string[] toSearchFors2 = new string[] {
                "Alte Leipziger",
                "ALTE LEIPZIGER"
            };

            int cnt = 0;
            int cnt2 = 0;

            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            foreach (var search in toSearchFors2)
            {
                if (reader.FullText.Contains(search))
                    cnt2++;
            }

            return cnt >= 1 && cnt2 >= 1;
        }

        /// <summary>
        /// Passes only when this exact column-header line appears, including its spacing around the
        /// hyphens.
        /// </summary>
        public static bool IsAudatexAusstattung(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "M -PR -NR (HERSTELLER) BEZEICHNUNG (HERSTELLER / AUDATEX) AV -CODE (AUDATEX)",
            };


            int cnt = 0;

            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 1;
        }

        /// <summary>
        /// One exact phrase decides.
        /// </summary>
        public static bool IsPrüfbericht(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "Prüfung Sachverständigen Rechnung",
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 1;
        }

        /// <summary>
        /// Both phrases must occur, since the threshold equals the list length.
        /// </summary>
        public static bool IsAllianzMeinFahrzeug(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "Mein Privatfahrzeug",
                "Allianz"
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 2;
        }

        /// <summary>
        /// Four of the seven phrases are required.
        /// </summary>
        public static bool IsLvmVorblatt(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "LVM-Schadenservice",
                "k-schaden@lvm.de",
                "LVM Landwirtschaftlicher",
                "www.lvm.de",
                "0251 702-4832",
                "0251 702-993799",
                "wir bitten um Prüfung",
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 4;
        }

        /// <summary>
        /// One exact table-header phrase decides.
        /// </summary>
        public static bool IsAnhang(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[] {
                "Nr. Datum Kennzeichen Kunde",
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 1;
        }

        /// <summary>
        /// Any one of the twelve field-name phrases suffices, including either spelling of the
        /// label with or without a space before the hyphen.
        /// </summary>
        public static bool IsGdvDocument(SinglePageResultReader reader)
        {
            string[] toSearchFors = new string[]
            {
                "PartnerdatenBlock",
                "GDV-Nachricht",
                "Dateiname -kurz",
                "Dateiname-kurz",
                "Wert-Zeiteinheitscode",
                "AbrechnungsartLackier",
                "AnAbMeldung",
                "ProzentsatzMWSt",
                "KostenKleinersatzteile",
                "KostenHohlraumkonservierung",
                "Unterlagen aus GDV-Netz",
                "AllgemeineSchadendaten"
            };

            int cnt = 0;
            foreach (var search in toSearchFors)
            {
                if (reader.FullText.Contains(search))
                    cnt++;
            }

            return cnt >= 1;
        }

        /// <summary>
        /// One hit on any page decides.
        /// </summary>
        private static bool IsMibag(MultiPageResultReader reader)
        {
            string[] toSearchFors = new string[]
            {
                "Detusche Mibag",
                "www.mibag.de",
                "www.mlbag.de",
                "DE 140209331",
                "www.mibag.de",
                "202/107/03390",
                "DE68 7012 0700 1521 1097 83",
                "DE45 8509 5004 6948 1010 07"
            };
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                int cnt = 0;
                foreach (string toSearchFor in toSearchFors)
                {

                    if (ocrPage.FullText.Contains(toSearchFor))
                    {

                        cnt += 1;
                    }
                }
                if (cnt >= 1)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Two of the five phrases are required. "Benötigte Ersatzteile:" also contains "Benötigte
        /// Ersatzteile", so that one line alone reaches 2 and passes.
        /// </summary>
        public static bool IsAnlageZurkalkulation(SinglePageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Anlage zur Kalkulation",
                    "Benötigte Ersatzteile:",
                    "ERSATZTEILNUMMER BENENNUNG",
                    "ANZAHL UPE EUR/ST",
                    "Benötigte Ersatzteile"
                };

            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {
                if (reader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
            }

            return cnt >= 2;
        }

        /// <summary>
        /// Two of the four phrases are required, e.g. "Deckblatt zu Kalkulation" together with
        /// "Ersteller" gives 2.
        /// </summary>
        public static bool IsDeckblattZurKalkulation(SinglePageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "DECKBLATT ZU KALKULATION",
                    "ERSTELLER",
                    "Deckblatt zu Kalkulation",
                    "Ersteller"
                };

            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {
                if (reader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
            }

            return cnt >= 2;
        }

        /// <summary>
        /// eskSamePage is always assigned. It is false unless a marker phrase is found and the text
        /// also contains the letter-spaced summary heading. One marker is enough for the return
        /// value.
        /// </summary>
        public static bool IsKontrollBlatt(SinglePageResultReader reader, out bool eskSamePage)
        {
            string[] toSearchFors = new[]
                {
                    "K O N T R O L L B L A T T",
                    "KONTROLLBLATT",
                    "KONTROLLBLA7",
                    "Protokoll zum Vorgang"
                };
            eskSamePage = false;
            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {
                if (reader.FullText.Contains(toSearchFor))
                {
                    if (reader.FullText.Contains("Z U S A M M E N F A S S U N G"))
                    {
                        eskSamePage = true;
                    }
                    cnt += 1;
                }
            }

            return cnt >= 1;
        }

        public static bool IsAuftragsdaten(SinglePageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Schadendaten",
                    "Schadensparte, Schadenart",
                    "Auftragsdaten:",
                    "Besichtigungsdaten",
                    "VN-Daten",
                    "Vertreterdaten",
                    "Fahrzeugdaten -VN",
                    "Anspruchsberechtigter",
                    "Reparaturfirma",
                    "Zu besichtigendes Fahrzeug",
                    "Beschädigungen",
                    "Schadennummer AS",
                };

            string auftragsnummer = "BG, OrgGruppe, Fachgruppe";

            int cnt = 0;
            foreach (string toSearchFor in toSearchFors)
            {
                if (reader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
                // This phrase returns true on the loop's first pass whatever the count. Otherwise
                // four of the twelve phrases are needed.
                if (reader.FullText.Contains(auftragsnummer))
                {
                    return true;
                }
            }

            return cnt >= 4;
        }

        /// <summary>
        /// Needs four of the six phrases, and one of them must be the second entry. "Rechnung" is a
        /// substring of two other entries, so a page showing only "Rechnungs-Nr.:" already counts
        /// 2.
        /// </summary>
        public static bool IsDekraRechnung(SinglePageResultReader reader)
        {
            string[] toSearchFors = new[]
                {
                    "Rechnung",
                    "DEKRA",
                    "Gesamtbetrag:",
                    "Rechnungs-Nr.:",
                    "Gesamtpreis",
                    "Rechnungsdatum:",
                };

            int cnt = 0;
            int cntDekra = 0;
            foreach (string toSearchFor in toSearchFors)
            {
                if (reader.FullText.Contains(toSearchFor))
                {

                    cnt += 1;
                }
            }

            if (reader.FullText.Contains("DEKRA"))
            {
                cntDekra += 1;
            }

            return cnt >= 4 && cntDekra > 0;
        }
    }
}
