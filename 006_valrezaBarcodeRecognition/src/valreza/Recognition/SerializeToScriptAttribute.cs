/*
 * Marks a class or property for script serialization and carries the settings a serializer reads.
 * These are the target type, whether the member has child properties to serialize, an optional
 * property name and source-class name, and a flag for checking attributes in sub-properties. All
 * constructors end in the two-argument one, which sets that flag to true unless the target type is
 * System.Drawing.Rectangle. Every setting also has a public setter, so named arguments at the
 * usage site can change it afterwards. Only one instance is allowed per member, and reflection
 * does not report it on derived types.
 */
using System;
using System.Linq;

namespace valreza.Recognition
{
    /// <summary>
    /// <b><i>Holds SerializeInfo for Class SerializeObject: PropertyName, HasProperties and SerializeTo Type</i></b>
    /// </summary>
    /// <remarks>
    /// <para>SerializeToScriptAttribute</para>
    /// <para></para>
    /// <para>Example Code, int enum</para>
    /// <code>
    /// <![CDATA[
    ///    
    ///
    ///
    ///            [SerializeToScriptAttribute(typeof(int), false, "GeklebteBarcodes")]
    ///            public int GeklebteBarcodes
    ///            {
    ///                get { return _GeklebteBarcodes; }
    ///                set { _GeklebteBarcodes = value; }
    ///            }
    /// 
    ///                    // Scriptcode
    ///                   <![CDATA[                    
    ///                    <ScriptProperty name="GeklebteBarcodes" IsPredefined="false" Type="int">
    ///                        <Parameter name="Value">1</Parameter>
    ///                    </ScriptProperty>
    ///                    ]]>
    /// 
    ///    
    /// ]]>          
    /// </code>          
    /// <para></para>
    /// <para>Example Code, more Information because Class is derived from SerializeObject</para>
    /// <para>Derived Classes from SerializeObject are automatically applied</para>
    /// <code>
    /// <![CDATA[
    /// 
    ///            [SerializeToScriptAttribute(typeof(Detector.sDetectorDefine), true, "DetectorDefine")]
    ///           public Detector.sDetectorDefine DetectorDefine;
    /// 
    ///            <![CDATA[
    ///                    // Scriptcode
    ///                   <ScriptProperty name="DetectorDefine" IsPredefined="false" Type="Detector.sDetectorDefine">
    ///                       <ScriptProperty name="cGrauMotiv" IsPredefined="false" Type="System.Byte">
    ///                          <Parameter name="Value">200</Parameter>
    ///                      </ScriptProperty>
    ///                   <ScriptProperty name="lHohePriorität" IsPredefined="false" Type="System.Boolean">
    ///                        <Parameter name="Value">False</Parameter>
    ///                    </ScriptProperty>
    ///                   <ScriptProperty name="nAnzahlKachelY" IsPredefined="false" Type="System.Int16">
    ///                        <Parameter name="Value">10</Parameter>
    ///                    </ScriptProperty>
    ///                    <ScriptProperty name="nAnzahlKachelX" IsPredefined="false" Type="System.Int16">
    ///                        <Parameter name="Value">10</Parameter>
    ///                    </ScriptProperty>
    ///               </ScriptProperty>
    ///                    ]]>
    /// 
    /// ]]>
    /// </code>
    /// </remarks> 
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class SerializeToScriptAttribute : Attribute
    {
        bool hasProperties;
        /// <summary>
        /// Backs CheckAttributesinSubProperties; its starting value is decided by the two-argument
        /// constructor from the target type.
        /// </summary>
        bool check;
        Type serializeTo;
        /// <summary>
        /// Stays null unless the four-argument constructor or the PropertyFromClass setter supplies
        /// a value.
        /// </summary>
        string propertyFromClass;
        /// <summary>
        /// Set by the three- and four-argument constructors; otherwise it stays null until the
        /// setter is used.
        /// </summary>
        string propertyName;
        /// <summary>
        /// The property that should be selected and returned as the serialization value 
        /// of this property
        /// </summary>
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }
        /// <summary>
        /// The name of the class from which the property will be taken
        /// </summary>
        public string PropertyFromClass
        {
            get { return propertyFromClass; }
            set { propertyFromClass = value; }
        }
        /// <summary>
        /// Adds a property name on top of the two-argument setup, leaving PropertyFromClass null.
        /// </summary>
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties, string PropertyName)
            : this(SerializeTo, HasProperties)
        {
            this.propertyName = PropertyName;
        }
        /// <summary>
        /// Like the three-argument form, but it also records the class from which the property is
        /// taken.
        /// </summary>
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties, string PropertyName, string PropertyFromClass)
            : this(SerializeTo, HasProperties)
        {
            this.propertyFromClass = PropertyFromClass;
            this.propertyName = PropertyName;

        }
        /// <summary>
        /// Parameterless form: no target type and no child properties, and because the target is
        /// null, the check flag stays true.
        /// </summary>
        public SerializeToScriptAttribute()
            : this(null, false)
        {
        }
        public SerializeToScriptAttribute(Type SerializeTo, bool HasProperties)
        {
            this.serializeTo = SerializeTo;
            this.hasProperties = HasProperties;
            // Starts as true, and only a Rectangle target turns it off below.
            check = true;
            if (serializeTo == null)
            {
                check = true;
            }
            else if (serializeTo == typeof(System.Drawing.Rectangle))
            {
                // A System.Drawing.Rectangle target disables the sub-property check, while any
                // other non-null type keeps it true.
                check = false;
            }
        }
        /// <summary>
        /// Identifies whether this type should be serialized using the name/value 
        /// model or if the property has child properties that should be serialized.
        /// </summary>
        public bool HasProperties
        {
            get { return hasProperties; }
            set { hasProperties = value; }
        }
        /// <summary>
        /// The type to which this property will be serialized
        /// </summary>
        public Type SerializeTo
        {
            get { return serializeTo; }
            set { serializeTo = value; }
        }
        public bool CheckAttributesinSubProperties
        {
            get { return check; }
            set { check = value; }
        }

    }
}
