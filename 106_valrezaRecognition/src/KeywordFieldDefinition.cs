/*
 * Holds the settings of one keyword-recognized field as a serializable bag of properties, each a
 * plain get/set over a private field with no checks or side effects. The attributes on each
 * property decide whether it appears in the configuration forms and how it is written to script;
 * properties without ShowConfiguration are only serialized. No member reads another, so the
 * properties can be set in any order.
 */
using System;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.Attributes;

namespace valreza.Recognition
{
  /// <summary>
  /// This A&amp;C specific interface describes the fields, which are recognized
  /// trought the use of keywords.
  /// </summary>
  [Serializable()]
  public class KeywordFieldDefinition
  {
    /// <summary>
    /// Starts as the zero value of the FieldType enum until a configuration sets it.
    /// </summary>
    private FieldType fieldType = default(FieldType);
    private string fieldName = null;
    private bool ignoreCase = false;
    /// <summary>
    /// Typed as object: the configuration form offers only IFieldValidator objects, but the setter
    /// stores any value as given, with no cast or check.
    /// </summary>
    private object fieldValidator = null;
    /// <summary>
    /// The getter hands out the stored array itself, so changes to its elements change this
    /// definition.
    /// </summary>
    private string[] regexes = null;
    private string keywordAnalyzerName = null;
    private string badkeywordAnalyzerName = null;
    /// <summary>
    /// The starting value of 59 is used whenever a script does not set LevenstheinPoints.
    /// </summary>
    private int levenstheinPoints = 59;
    private object preCorrection = null;
    private object postCorrection = null;
    private bool useTargetField = false;
    private bool useFieldFirst = false;
    /// <summary>
    /// This is the only flag that starts as true; every other bool here starts as false.
    /// </summary>
    private bool useFuzzyTarget = true;
    private string[] existingFields = null;
    /// <summary>
    /// Both length limits start at 0, and nothing in this class checks that MinLength is at most
    /// MaxLength.
    /// </summary>
    private int minLength = 0;
    private int maxLength = 0;
    private string[] badKeywordsOnlineHorizontal = null;
    private string[] badKeywordsOnlineVertical = null;

    /// <summary>
    /// Marked Configurable as a field name, like ExistingFields, so the configuration tools treat
    /// the value as a reference to a field.
    /// </summary>
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "Please specify the field name:", 0)]
    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.Fieldname   )]
    public  string FieldName
    {
      get { return fieldName; }
      set { fieldName = value; }
    }

    /// <summary>
    /// The fieldtype is used to recognize standard fields, without regular expressions. Please
    /// refer to the A&amp;C standard settings document.
    /// </summary>
    /// <exclude/>
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.EnumConfiguration), "Main", "", "Specify the fieldtype to use standard validations:", 1)]
    [SerializeToScript(typeof(valreza.AF.Common.Recognition.FieldType), false)]
    public valreza.AF.Common.Recognition.FieldType Fieldtype
    {
      get { return fieldType; }
      set { fieldType = value; }
    }

    [SerializeToScript(null, false)]
    public bool IgnoreCase
    {
      get { return ignoreCase; }
      set { ignoreCase = value; }
    }

    /// <summary>
    /// The fieldvalidator to recognize the field. Will check every string configured as a keyword in the 
    /// subordinated scripttemplates or in the linked keyword file, if the string is matching.
    /// </summary>
    /// <exclude/>
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.ObjectConfiguration), "Main", "", 
      "The fieldvalidator to recognize the field.", 1, typeof(IFieldValidator))]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject   )]
    public object FieldValidator
    {
      get { return fieldValidator; }
      set { fieldValidator = value; }
    }


    [SerializeToScript(null, false)]
    public string[] Regexes
    {
      get { return regexes; }
      set { regexes = value; }
    }

    /// <summary>
    /// The property and its backing field have different names: KeywordFilename reads and writes
    /// keywordAnalyzerName.
    /// </summary>
    [SerializeToScript(typeof(string), false)]
    [ShowConfiguration(null, "Keyword Search", "Keyword Files", "Specify the keyword file:", 0, Control="Keyword")]
    public string KeywordFilename
    {
      get { return keywordAnalyzerName; }
      set { keywordAnalyzerName = value; }
    }

    [SerializeToScript(null, false)]
    public int LevenstheinPoints
    {
      get { return levenstheinPoints; }
      set { levenstheinPoints = value; }
    }

    /// <summary>
    /// Shares the group, tab and prompt text of KeywordFilename, and reads and writes
    /// badkeywordAnalyzerName.
    /// </summary>
    [SerializeToScript(typeof(string), false)]
    [ShowConfiguration(null, "Keyword Search", "Keyword Files", "Specify the keyword file:", 0, Control = "Keyword")]
    public string BadKeywordFilename
    {
      get { return badkeywordAnalyzerName; }
      set { badkeywordAnalyzerName = value; }
    }

    /// <summary>
    /// The pre correction for the field.
    /// </summary>
    /// <exclude/>
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.ObjectConfiguration), "Main", "",
      "The pre correction for the field.", 1, typeof(IPreCorrectionProvider))]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public object PreCorrection
    {
      get { return preCorrection; }
      set { preCorrection = value; }
    }

    /// <summary>
    /// The post correction for the field.
    /// </summary>
    /// <exclude/>
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.ObjectConfiguration), "Main", "",
      "The post correction for the field.", 1, typeof(IPreCorrectionProvider))]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public object PostCorrection
    {
      get { return postCorrection; }
      set { postCorrection = value; }
    }


    [SerializeToScript(null, false)]
    public bool UseTargetField
    {
      get { return useTargetField; }
      set { useTargetField = value; }
    }

    [SerializeToScript(null, false)]
    public bool UseFieldFirst
    {
      get { return useFieldFirst; }
      set { useFieldFirst = value; }
    }

    [SerializeToScript(null, false)]
    public bool UseFuzzyTarget
    {
      get { return useFuzzyTarget; }
      set { useFuzzyTarget = value; }
    }

    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.Fieldname)]
    public string[] ExistingFields
    {
      get { return existingFields; }
      set { existingFields = value; }
    }

    [SerializeToScript(null, false)]
    public int MinLength
    {
      get { return minLength; }
      set { minLength = value; }
    }

    [SerializeToScript(null, false)]
    public int MaxLength
    {
      get { return maxLength; }
      set { maxLength = value; }
    }

    /// <summary>
    /// The horizontal and vertical keyword lists are separate arrays, and each stays null until
    /// set.
    /// </summary>
    [SerializeToScript(null, false)]
    public string[] BadKeywordsOnlineHorizontal
    {
      get { return badKeywordsOnlineHorizontal; }
      set { badKeywordsOnlineHorizontal = value; }
    }

    [SerializeToScript(null, false)]
    public string[] BadKeywordsOnlineVertical
    {
      get { return badKeywordsOnlineVertical; }
      set { badKeywordsOnlineVertical = value; }
    }

  }
}
