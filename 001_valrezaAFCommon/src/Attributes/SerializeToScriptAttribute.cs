using System;
using System.Drawing;

namespace valreza.AF.Common.Attributes
{
    /// <summary>
    /// Eigene Attribut-Klasse.
    /// SerializeToScript-Attribut: Enhält Informationen welche Klasse(n) wichtig (für Properties) sind und in welches Script code übertragen werden müsste.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class SerializeToScriptAttribute : Attribute
    {
        /// <summary>
        /// Zeigt an, ob die Klasse, Property, Field, etc. hat.
        /// </summary>
        private bool hasProperties = false;

        /// <summary>
        /// Zeigt an, ob für interne Attribute auch Script-Code extrahiert werden soll.
        /// </summary>
        private bool check;

        /// <summary>
        /// Liefert den Typ, aug den das angegebene Property serialisiert werden soll.
        /// </summary>
        private Type serializeTo;

        /// <summary>
        /// Der Name der serialisiert werden soll (kann ein Property Name, Field Name, etc. sein).
        /// </summary>
        private string propertyFromClass = null;

        /// <summary>
        /// Property-Name, der aus einer anderen Klasse abgearbeitet wird (kann ein Property Name, Field Name, etc. sein).
        /// </summary>
        private string propertyName = null;

        /// <summary>
        /// Der Name der serialisiert werden soll (kann ein Property Name, Field Name, etc. sein) (set; / get;).
        /// </summary>
        public string PropertyName
        {
            set { propertyName = value; }
            get { return propertyName; }
        }

        /// <summary>
        /// Der Name der serialisiert werden soll (kann ein Property Name, Field Name, etc. sein) (set; / get;).
        /// </summary>
        public string PropertyFromClass
        {
            set { propertyFromClass = value; }
            get { return propertyFromClass; }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="SerializeTo">Klasse die serialisert werden soll.</param>
        /// <param name="HasProperties">Boolscher Wert, der angibt, ob die Klasse Properties hat.</param>
        /// <param name="PropertyName">Liefert den Namen der serialisiert werden soll (kann ein Property Name, Field Name, etc. sein).</param>
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties, String PropertyName)
            : this(SerializeTo, HasProperties)
        {
            // The three-argument form sets only PropertyName; PropertyFromClass stays null.
            this.propertyName = PropertyName;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="SerializeTo">Klasse die serialisert werden soll.</param>
        /// <param name="HasProperties">Boolscher Wert, der angibt, ob die Klasse Properties hat.</param>
        /// <param name="PropertyName">Liefert den Namen der serialisiert werden soll (kann ein Property Name, Field Name, etc. sein).</param>
        /// <param name="PropertyFromClass">Liefert den Namen, der aus der zweiten Klasse (ClassRelation) geholt wird (kann ein Property Name, Field Name, etc. sein).</param>
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties, String PropertyName, String PropertyFromClass)
            : this(SerializeTo, HasProperties)
        {
            // Base settings come from the two-argument constructor before the names are assigned.
            this.propertyFromClass = PropertyFromClass;
            this.propertyName = PropertyName;
        }

        /// <summary>
        /// Konstruktor ohne Angabe, ob die Klasse Properties hat.
        /// </summary>
        /// <param name="SerializeTo">Klasse die serialisert werden soll.</param>
        public SerializeToScriptAttribute(Type SerializeTo)
            : this(SerializeTo, false)
        {
        }

        /// <summary>
        /// Konstruktor ohne Zielklasse
        /// </summary>
        /// <param name="HasProperties">Boolscher Wert, der angibt, ob die Klasse Properties hat.</param>
        public SerializeToScriptAttribute(bool HasProperties)
            : this(null, HasProperties)
        {
        }

        /// <summary>
        /// Konstruktor ohne Zielklasse
        /// </summary>
        public SerializeToScriptAttribute()
            : this(null, false)
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="SerializeTo">Klasse die serialisert werden soll.</param>
        /// <param name="HasProperties">Boolscher Wert, der angibt, ob die Klasse Properties hat.</param>
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties)
        {
            serializeTo = SerializeTo;
            hasProperties = HasProperties;
            // Sub-properties are checked by default, also when SerializeTo is null.
            check = true;

            if (serializeTo == null)
            {
                // A null target leaves check true and skips the Rectangle test.
                check = true;
                return;
            }

            // Rectangle targets are not searched for nested attributes.
            if (serializeTo == typeof(Rectangle))
            {
                check = false;
            }
        }

        /// <summary>
        /// Boolscher Wert, der angibt, ob die Klasse (etc.) hasProperties hat.
        /// </summary>
        public bool HasProperties
        {
            get { return hasProperties; }
            set { hasProperties = value; }
        }

        /// <summary>
        /// Klasse die serialisert werden soll (set; / get;).
        /// </summary>
        public Type SerializeTo
        {
            set { serializeTo = value; }
            get { return serializeTo; }
        }

        /// <summary>
        /// Boolscher Wert, der anzeigt, ob auch die internen Attribut einer Klasse serialisiert werden sollen.
        /// </summary>
        public bool CheckAttributesinSubProperties
        {
            get { return check; }
            set { check = value; }
        }
    }

}
