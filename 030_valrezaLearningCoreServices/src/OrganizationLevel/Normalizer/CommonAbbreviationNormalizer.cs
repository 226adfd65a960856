/*
 * Expands German abbreviations, mostly legal and general-purpose ones, in a recognition value into
 * their written-out forms. It does this through a fixed sequence of case-sensitive, ordinal string
 * replacements. Each step works on the output of the previous one, so the order of the list
 * decides which pattern wins when patterns overlap. Null and empty input become an empty string,
 * and a single space is returned unchanged.
 */
using valreza.Learning.Core.IServices.OrganizationLevel;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.OrganizationLevel.Normalizer
{
    public class CommonAbbreviationNormalizer : IRecognitionNormalizer, IEquatable<CommonAbbreviationNormalizer>
    {
        private readonly string specialCharsForRegex;
        /// <summary>
        /// This value is a constant for the whole class, so every instance equals every other and
        /// all instances share one hash code. A hash set of normalizers therefore keeps at most one
        /// instance of this class.
        /// </summary>
        private readonly string ID = "{65A272F5-5B62-42BF-B6B8-9D55B946F6D6}";

        public CommonAbbreviationNormalizer()
        {
            //Alle Sonderzeichen zu einem String transformieren, damit man mit RegEx alle Sonderzeichen ausschließt
            specialCharsForRegex = string.Join("", RecognitionNormalizationService.SpecialChars.Select(s => Regex.Escape(s.ToString())));
        }


        /// <summary>
        /// Matches are found anywhere in the text, not only at word boundaries, because
        /// string.Replace ignores word boundaries. An abbreviation such as "Bsp." inside a longer
        /// token is expanded too. The method is virtual, so a subclass can override the whole
        /// expansion.
        /// </summary>
        public virtual string Normalize(string value)
        {
            //Falls der Wert null bzw. empty ist, return empty
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            else
            {
                //Ist nur ein Space, dann return
                if (value == RecognitionNormalizationService.SPACE)
                    return value;

                //Wenn der WRde einen Abkürzung entspricht, wird er ausgeschrieben
                value = value.Replace("a.A.","anderer Ansicht");
                value = value.Replace("a.a.O.", "am angegebenen Ort");
                value = value.Replace("a.D.", "außer Dienst");
                value = value.Replace("a.E.", "am Ende");
                value = value.Replace("a.F.", "alte Fassung");
                value = value.Replace("Abb.", "Abbildung");
                value = value.Replace("ABl.", "Amtsblatt");
                // Only a value that is exactly "Abs." is expanded, and it returns at once,
                // skipping every later replacement. A longer value such as "UAbs. 2" keeps its
                // "Abs." here, which leaves it intact for the "UAbs." entry further down.
                if (value.Equals("Abs."))
                    return value.Replace("Abs.", "Absatz");
                // The leading space is part of the match and is kept in the expansion.
                value = value.Replace(" Abschn.", " Abschnitt");
                value = value.Replace("Alt.", "Alternative");
                value = value.Replace("Anl.", "Anlage");
                value = value.Replace("Anm.", "Anmerkung");
                value = value.Replace("Art.", "Artikel");
                value = value.Replace("Aufl.", "Auflage");
                value = value.Replace("Az.", "Aktenzeichen");
                value = value.Replace("Bd.", "Band");
                value = value.Replace("Beschl. v.", "Beschluss vom");
                value = value.Replace("Bsp.", "Beispiel");
                value = value.Replace("bspw.", "beispielsweise");
                value = value.Replace("BT-Drs.", "Bundestagsdrucksache");
                value = value.Replace("bzgl.", "bezüglich");
                value = value.Replace("bzw.", "beziehungsweise");                
                value = value.Replace("ca.", "circa");
                value = value.Replace("d.h.", "das heißt");
                value = value.Replace("ders.", "derselbe");
                value = value.Replace("dgl.", "dergleichen");
                value = value.Replace("dt.", "deutsch");
                value = value.Replace("etc.", "et cetera");
                value = value.Replace("evtl.", "eventuell");
                // Placed before the "ff." entry, which would otherwise turn "Ziff." into
                // "Zifortfolgend".
                value = value.Replace("Ziff.", "Ziffer");
                value = value.Replace("ggf.", "gegebenenfalls");
                // Must run before the single "f." entry. In the reverse order, "ff." would become
                // "f" followed by "fortfolgend", giving "ffortfolgend".
                value = value.Replace("ff.", "fortfolgend");
                value = value.Replace("f.", "fortfolgend");
                // Unlike the other keys, this one has no dot, so every uppercase "FS" in the value
                // is expanded wherever it occurs.
                value = value.Replace("FS", "Festschrift");
                value = value.Replace("Fn.", "Fußnote");
                value = value.Replace("gem.", "gemäß");
                value = value.Replace("grds.", "grundsätzlich");
                value = value.Replace("h.A.", "herrschende Ansicht");
                value = value.Replace("h.M.", "herrschende Meinung");
                value = value.Replace("Hrsg.", "Herausgeber");
                value = value.Replace("Hs.", "Halbsatz");
                value = value.Replace("i.A.", "im Auftrag");
                value = value.Replace("i.d.F.", "in der Fassung");
                value = value.Replace("i.d.R.", "in der Regel");
                value = value.Replace("i.d.S.", "in diesem Sinne");
                value = value.Replace("i.E.", "im Ergebnis");
                value = value.Replace("i.R.d.", "im Rahmen des");
                value = value.Replace("i.R.e.", "im Rahmen eines");
                value = value.Replace("i.R.v.", "im Rahmen von");
                value = value.Replace("i.S.d.", "im Sinne des");
                value = value.Replace("i.S.v.", "im Sinne von");
                value = value.Replace("i.Ü.", "im Übrigen");
                // Must come before "i.V.", because the shorter pattern would otherwise turn
                // "i.V.m." into "in Vertretungm.".
                value = value.Replace("i.V.m.", "in Verbindung mit");
                value = value.Replace("i.V.", "in Vertretung");
                value = value.Replace("inkl.", "inklusive");
                value = value.Replace("insb.", "insbesondere");
                value = value.Replace("lit.", "littera");
                value = value.Replace("m.E.", "meines Erachtens");
                value = value.Replace("m.w.N.", "mit weiteren Nachweisen");
                value = value.Replace("max.", "maximal");
                value = value.Replace("min.", "minimal");
                value = value.Replace("Mio.", "Millionen");
                value = value.Replace("Mrd.", "Milliarden");
                value = value.Replace("n.F.", "neue Fassung");
                value = value.Replace("N.N.", "nomen nescio");
                value = value.Replace("Nr.", "Nummer");
                value = value.Replace("o.a.", "oben angegeben");
                value = value.Replace("o.Ä.", "oder Ähnliches");
                value = value.Replace("o.ä.", "oder ähnlich");
                value = value.Replace("o.g.", "oben genannt");
                value = value.Replace("p.a.", "pro anno");
                value = value.Replace("Pos.", "Position");
                value = value.Replace("pp.", "per procura");
                value = value.Replace("rd.", "rund");
                value = value.Replace("Rn.", "Randnummer");
                value = value.Replace("Rs.", "Rechtssache");
                value = value.Replace("Rspr.", "Rechtsprechung");
                value = value.Replace("s.a.", "siehe auch");
                value = value.Replace("s.o.", "siehe oben");
                value = value.Replace("s.u.", "siehe unten");
                // The match is case-sensitive, so the lowercase "s.a.", "s.o." and "s.u." entries
                // above are unaffected. Entries containing "S.", such as "i.S.d." and "i.S.v.",
                // were expanded earlier, so they do not turn into "Seite" fragments.
                value = value.Replace("S.", "Seite");
                // Like "Abs.", only a value that is exactly "s." is expanded. A lowercase "s."
                // inside longer text is left alone, and for the exact match the method returns
                // early.
                if (value.Equals("s."))
                    return value.Replace("s.", "siehe");
                value = value.Replace("sog.", "sogenannt");
                value = value.Replace("Tab.", "Tabelle");
                value = value.Replace("Tel.", "Telefon");
                value = value.Replace("Tsd.", "Tausend");
                // Comes before "u.a." so that the longer phrase is not cut to "unter anderemm.".
                value = value.Replace("u.a.m.", "und anderes mehr");
                value = value.Replace("u.a.", "unter anderem");
                value = value.Replace("u.Ä.", "und Ähnliches");
                value = value.Replace("UAbs.", "Unterabsatz");
                value = value.Replace("u.E.", "unseres Erachtens");
                value = value.Replace("u.U.", "unter Umständen");
                value = value.Replace("Urt.", "v. Urteil vom");
                value = value.Replace("usw.", "und so weiter");
                value = value.Replace("u.v.m.", "und vieles mehr");
                value = value.Replace("v.a.", "vor allem");
                value = value.Replace("v.H.", "vom Hundert");
                value = value.Replace("vert. D.", "vertreten durch");
                value = value.Replace("vgl.", "vergleiche");
                value = value.Replace("Vorb.", "Vorbemerkung");
                value = value.Replace("vs.", "versus");
                value = value.Replace("z.B.", "zum Beispiel");
                value = value.Replace("z.Hd.", "zu Händen");
                value = value.Replace("z.T.", "zum Teil");
                value = value.Replace("zz.", "zurzeit");
                value = value.Replace("zzt.", "zurzeit");
                value = value.Replace("zit.", "zitiert");
                value = value.Replace("zzgl.", "zuzüglich");

                //Return normalized value
                return value;
            }
        }

        /// <summary>
        /// Any non-null instance of this class counts as equal, because ID never differs between
        /// instances.
        /// </summary>
        public bool Equals(CommonAbbreviationNormalizer other)
        {
            if (other == null)
                return false;
            return this.ID == other.ID;
        }

        public override bool Equals(object obj)
        {
            // A null argument, or an object of another type, makes the cast yield null, which the
            // typed Equals turns into false. An instance of a subclass still passes the cast.
            return Equals(obj as CommonAbbreviationNormalizer);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
