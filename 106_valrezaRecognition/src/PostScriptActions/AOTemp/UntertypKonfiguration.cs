/*
 * Holds one serializable configuration node with a name, label and pattern arrays, a start
 * pattern, a bad-pattern array and a set of flags. Its Untertypen list holds child nodes of the
 * same type, which makes the configuration a tree. Every member is a plain get/set over a field or
 * an automatic property, with no checks or logic, so reading code decides what each flag means.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using valreza.Learning;

namespace valreza.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// Serializable lets the runtime serializers write every field, including the list of nested
    /// nodes.
    /// </summary>
    [Serializable]
    public class UntertypKonfiguration
    {
        private string name;
        private bool multiple;
        private bool found = false;
        private bool zeitbasis = false;
        private bool preisstand = false;
        private bool searchInNextLine = false;

        private bool verrechnungssatz = false;

        private bool gesamt = false;

        public bool Gesamt
        {
            get { return gesamt; }
            set { gesamt = value; }
        }

        public bool Verrechnungssatz
        {
            get { return verrechnungssatz; }
            set { verrechnungssatz = value; }
        }

        public bool SearchInNextLine
        {
            get { return searchInNextLine; }
            set { searchInNextLine = value; }
        }

        private string startRegex;

        private bool prozent = false;
        /// <summary>
        /// The only flag that starts as true; a deserializer that builds the object and then leaves
        /// this value out keeps true.
        /// </summary>
        private bool prozentFuzzy = true;
        

        private string[] bezeichner;
        private string[] regex;
        #region properties
        
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        

        public bool Multiple
        {
            get { return multiple; }
            set { multiple = value; }
        }

        public bool Found
        {
            get { return found; }
            set { found = value; }
        }

        public bool Zeitbasis
        {
            get { return zeitbasis; }
            set { zeitbasis = value; }
        }

        public bool Preisstand
        {
            get { return preisstand; }
            set { preisstand = value; }
        }

        public string StartRegex
        {
            get { return startRegex; }
            set { startRegex = value; }
        }

        /// <summary>
        /// Automatic properties such as this one, BadRegex and Dat3TableParsing start as false or
        /// null.
        /// </summary>
        public bool AnalyzeAzt { get; set; }

        public bool Prozent { 
            get { return prozent; } 
            set { prozent = value; } 
        }


        public bool ProzentFuzzy {
            get { return prozentFuzzy; }
            set { prozentFuzzy = value; }
        }

        public string[] Bezeichner { 
            get { return bezeichner; } 
            set { bezeichner = value; } 
        }

        /// <summary>
        /// The property shares its name with the regular expression class, but that namespace is
        /// not imported in this file, so no clash arises here.
        /// </summary>
        public string[] Regex { 
            get { return regex; } 
            set { regex = value; } 
        }

        public bool Fuzzy { 
            get { return fuzzy; } 
            set { fuzzy = value; } 
        }
        public bool Strong
        {
            get { return strong; }
            set { strong = value; }
        }
        #endregion

        private bool fuzzy = false;
        private bool strong = false;
        /// <summary>
        /// Starts as an empty list, so Untertypen is not null unless it is set to null, and a new
        /// node has no children.
        /// </summary>
        private List<UntertypKonfiguration> untertypen = new List<UntertypKonfiguration>();

        public List<UntertypKonfiguration> Untertypen {
            get { return untertypen; }
            set { untertypen = value; }
        }
        public string[] BadRegex { get; set; }
        public bool Dat3TableParsing { get; set; }
    }
}
