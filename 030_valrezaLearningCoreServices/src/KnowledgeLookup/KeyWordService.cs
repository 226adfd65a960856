/*
 * Supplies fixed lowercase word lists for street, company, city and filler terms, plus static
 * methods that join subsets of them into new lists. Each method builds a fresh list per call, so a
 * caller can change the result without altering the shared static lists.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;

namespace valreza.Learning.Core.Services.KnowledgeLookup {
    public class KeyWordService : IKeyWordService {

        /// <summary>
        /// Words that open a street name come first, followed by words that end one, each in its
        /// declared order.
        /// </summary>
        public static List<string> StreetKeywordList() {
            var list = new List<string>();
            list.AddRange(StreetKeywordAtStartList);
            list.AddRange(StreetKeywordAtEndList);
            return list;
        }

        /// <summary>
        /// The order is company suffixes, filler words, then both street lists; repeated entries
        /// are kept, not removed.
        /// </summary>
        public static List<string> StopWordsForAutomaticNormalisationText() {
            var list = new List<string>();
            list.AddRange(CompanyKeywordsList);
            list.AddRange(StopWordList);
            list.AddRange(StreetKeywordAtStartList);
            list.AddRange(StreetKeywordAtEndList);
            return list;
        }

        public static List<string> StopWordsForAutomaticNormalisationCompany() {
            var list = new List<string>();
            list.AddRange(StopWordList);
            list.AddRange(StreetKeywordAtStartList);
            list.AddRange(StreetKeywordAtEndList);
            // Remove drops only the first match; "weg" occurs once in the combined lists, so the
            // result has no "weg" at all.
            list.Remove("weg");
            return list;
        }

        public static readonly List<string> StreetKeywordAtStartList = new List<string>() {
            "am", "alte", "neue", "grosse", "kleine", "vordere", "hintere", "obere", "untere", "innere", "mittlere", "aeussere", "westliche", "oestliche", "suedliche", "noerdliche", "lange", "kurze", "zum"
        };
        public static readonly List<string> StreetKeywordAtEndList = new List<string>() {
            "strasse", "allee", "weg", "ring", "platz", "gasse", "anlage", "graben", "chaussee", "wache", "promenade", "pforte", "pfad", "damm", "tor", "bruecke", "wall", "grund", "garten", "hoehe", "turm", "aussicht", "hof", "markt", "graben", "steg", "ufer", "twiete", "leite", "kamp", "deich"
        };
        public static readonly List<string> CompanyKeywordsList = new List<string>() {
            "gmbh", "ag", "gbr", "ltd", "holding"
        };
        public static readonly List<string> CitiesKeywordsList = new List<string>() {
            "burg", "bad", "hausen"
        };
        public static readonly List<string> StopWordList = new List<string>() {
            "und", "als", "oder", "mit", "anbei"
        };
    }
}
