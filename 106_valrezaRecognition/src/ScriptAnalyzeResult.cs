/*
 * Each result holds the outcome of analyzing one recognition item: a success flag, result text, a
 * tip, a help link, the item's name, identifier and type, the recognition object it came from, and
 * an optional image region. Through Results each result can own child results, forming a tree.
 * ScriptAnalyzeResultContainer collects results under one item name and identifier with its own
 * success flag. Neither class does more than store and return these values.
 */
namespace valreza.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class ScriptAnalyzeResult
    {
        #region Variables

        /// <summary>
        /// Stays false unless a constructor that takes succeed, or the setter, changes it.
        /// </summary>
        private bool succeed = false;

        /// <summary>
        /// Every constructor overwrites this empty string with its helpUrl argument, which may be
        /// null.
        /// </summary>
        private string helpUrl = "";

        private Type itemType;

        private string result;

        private string tip;

        /// <summary>
        /// A new empty list is created for each instance. The setter replaces the list object
        /// itself instead of copying entries into it.
        /// </summary>
        private List<ScriptAnalyzeResult> results = new List<ScriptAnalyzeResult>();

        /// <summary>
        /// The Recognition Object 
        /// </summary>
        private IRecognitionObject recognitionObject = null;

        /// <summary>
        /// The two constructors without a Rect argument leave this at the default Rectangle value.
        /// </summary>
        private Rectangle region;

        private string itemName;

        private string identifier;

        #endregion

        #region Properties

        /// <summary>
        /// Determines if the validation was succeed.
        /// </summary>
        public bool Succeed
        {
            get { return succeed; }
            set { succeed = value; }
        }

        public IRecognitionObject RecognitionObject
        {
            get { return recognitionObject; }
            set { recognitionObject = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ScriptAnalyzeResult class.
        /// </summary>
        /// <param name="succeed">Value which indicates if the validation succeed.</param>
        /// <param name="result">Result as string.</param>
        /// <param name="itemType">The type of the item.</param>
        /// <param name="helpUrl">The help-URI for the Recognition Object.</param>
        /// <param name="tip">The tip for the Validation.</param>
        public ScriptAnalyzeResult(string result, string helpUrl, string tip, string itemName, string identifier, Type itemType, bool succeed, IRecognitionObject recObject, Rectangle Rect)
        {
            // Only this constructor and the next one take the success flag. The two without it
            // leave Succeed false.
            this.succeed = succeed;
            this.helpUrl = helpUrl;
            this.result = result;
            this.tip = tip;
            this.itemName = itemName;
            this.identifier = identifier;
            this.itemType = itemType;
            this.recognitionObject = recObject;
            this.region = Rect;
        }

        /// <summary>
        /// Matches the first constructor except that Region keeps its default value.
        /// </summary>
        public ScriptAnalyzeResult(string result, string helpUrl, string tip, string itemName, string identifier, Type itemType, bool succeed, IRecognitionObject recObject)
        {
            this.succeed = succeed;
            this.helpUrl = helpUrl;
            this.result = result;
            this.tip = tip;
            this.itemName = itemName;
            this.identifier = identifier;
            this.itemType = itemType;
            this.recognitionObject = recObject;
        }

        /// <summary>
        /// Sets neither Succeed nor Region, so Succeed is false and Region keeps its default value
        /// until assigned.
        /// </summary>
        public ScriptAnalyzeResult(string result, string helpUrl, string tip, string itemName, string identifier, Type itemType, IRecognitionObject recObject)
        {
            this.helpUrl = helpUrl;
            this.result = result;
            this.tip = tip;
            this.itemName = itemName;
            this.identifier = identifier;
            this.itemType = itemType;
            this.recognitionObject = recObject;
        }

        /// <summary>
        /// Sets Region but not Succeed, which stays false.
        /// </summary>
        public ScriptAnalyzeResult(string result, string helpUrl, string tip, string itemName, string identifier, Type itemType, IRecognitionObject recObject, Rectangle Rect)
        {
            this.helpUrl = helpUrl;
            this.result = result;
            this.tip = tip;
            this.itemName = itemName;
            this.identifier = identifier;
            this.itemType = itemType;
            this.recognitionObject = recObject;
            this.region = Rect;
        }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        public Type ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        /// <summary>
        /// The getter returns the list held in the field, so adding through it changes this
        /// instance's children.
        /// </summary>
        public List<ScriptAnalyzeResult> Results
        {
            get { return results; }
            set { results = value; }
        }

        /// <summary>
        /// Gets or sets the help URL for the Recognition Object result.
        /// </summary>
        public string HelpUrl
        {
            get { return helpUrl; }
            set { helpUrl = value; }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Gets or sets the tip for the User
        /// </summary>
        public string Tip
        {
            get { return tip; }
            set { tip = value; }
        }

        /// <summary>
        /// Holds a meaningful area only when a Rect constructor or this setter supplied one.
        /// </summary>
        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        public string ItemName
    {
            get { return itemName; }
            set { itemName = value; }
        }

        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        #endregion
    }

    /// <summary>
    /// Groups results for one item under a shared name, identifier and success flag. It has no
    /// constructor and starts with an empty list, so callers fill it through the setters.
    /// </summary>
    public class ScriptAnalyzeResultContainer
    {
        #region Variables

        /// <summary>
        /// Defaults to false. Nothing in the class derives it from the flags of the contained
        /// results.
        /// </summary>
        private bool succeed;

        private string itemName;

        private string identifier;

        /// <summary>
        /// The getter returns this list object itself, as in ScriptAnalyzeResult.Results.
        /// </summary>
        private List<ScriptAnalyzeResult> results = new List<ScriptAnalyzeResult>();

        #endregion

        #region Properties

        /// <summary>
        /// Determines if the validation was succeed.
        /// </summary>
        public bool Succeed
        {
            get { return succeed; }
            set { succeed = value; }
        }

        public List<ScriptAnalyzeResult> Results
        {
            get { return results; }
            set { results = value; }
        }

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
        #endregion
    }
}
