/*
 * Mutable data node for formula parsing that stores several strings, flags, a Type, a database id
 * and an element type, and keeps child elements of the same class in Arguments, so elements nest
 * into a tree. No member validates or computes anything.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class CiParsingElement
    {
        /// <summary>
        /// Starts as an empty list, so Arguments is never null unless the setter assigns null; the
        /// setter replaces the list instead of copying it.
        /// </summary>
        private List<CiParsingElement> arguments = new List<CiParsingElement>();
        private string restOfFormula;
        private Boolean foundEnd;
        private string formula;
        private Type argumenttype;
        private int databaseId;
        private bool isPreDefinedFunction;
        private ParsingElementType elementType;
        public string RestOfFormula
        {
            get { return restOfFormula; }
            set { restOfFormula = value; }
        }

        public Boolean FoundEnd
        {
            get { return foundEnd; }
            set { foundEnd = value; }
        }

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        public Type ArgumentType
        {
            get { return argumenttype; }
            set { argumenttype = value; }
        }

        public List<CiParsingElement> Arguments
        {
            get { return arguments; }
            set { arguments = value; }
        }

        public int DatabaseId
        {
            get { return databaseId; }
            set { databaseId = value; }
        }

        /// <summary>
        /// Auto-property; like the other flags, it starts false.
        /// </summary>
        public Boolean FoundArgumentEnd { get; set; }

        public Boolean IsPreDefinedFunction
        {
            get { return isPreDefinedFunction; }
            set { isPreDefinedFunction = value; }
        }

        public ParsingElementType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }
    }
}
