using System;
using System.Xml.Serialization;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Fuzzy;

namespace valreza.Recognition
{
	/// <summary>
	/// This class is used to store the name of a keyword table together with its prefix and suffix.
	/// It can then be retrieved to be shown somewhere.
	/// </summary>
	[Serializable]
	public class ScriptKeywordContainer : ICloneable
	{
		/// <summary>
		/// Initializes the container.
		/// </summary>
		public ScriptKeywordContainer()
		{ }
		
		//Class settings

		String path = String.Empty;
		String prefix = string.Empty;
		String suffix = string.Empty;

		String shortName = "";

		/// <summary>
		/// Prefix, Suffix and ShortName are the script-serialized values. They come from the
		/// KeywordTables row, with nulls read as empty strings.
		/// </summary>
		[SerializeToScript(null, false)]
		public String Prefix
		{
			get { return prefix; }
			set { prefix = value; }
		}
		[SerializeToScript(null, false)]
		public String Suffix
		{
			get { return suffix; }
			set { suffix = value; }
		}
		[SerializeToScript(null, false)]
		public String ShortName
		{
			get { return shortName; }
			set { shortName = value; }
		}
		/// <summary>
		/// Returns the table name, so lists that show the container display it.
		/// </summary>
		public override string ToString()
		{
			return shortName;
		}
		/// <summary>
		/// Copies path as well, which no property exposes, so a clone keeps it.
		/// </summary>
		public object Clone()
		{
			ScriptKeywordContainer container = new ScriptKeywordContainer();
			container.path = path;
			container.prefix = prefix;
			container.suffix = suffix;
			container.shortName = shortName;
			return container;
		}
		
	}

	/// <summary>
	/// This struct holds the information necessary to identify and use a keyword.
	/// </summary> 
	[Serializable]
	public struct Keyword
	{
		/// <summary>
		/// Holds the exact text of the keyword.
		/// </summary>
		public String Text;

		/// <summary>
		/// The Text, which is grammatically corrected. This applies only to the Script Keyword Engine. Leave till empty when using
		/// this structure for the ScriptShellEngine.
		/// </summary>
		public String CorrectedText;

		/// <summary>
		/// The Text as sound is spelled out. This applies only to the ScriptKeywordEngine. Leave till empty when using this
		/// structure for the Script Shell engine.
		/// </summary>
		public String Soundex;

		/// <summary>
		/// Holds the culture-id of the keyword. THis is relevant, since not all keywords apply to all cultures. Speech Textfiles
		/// can be created for combinations of cultures (multiple cultures), and on those multiple cultures can be executed.
		/// </summary>
		public Int32 LCID;

		/// <summary>
		/// Specifies if the Keyword is safe, unsafe, or both. We will look
		/// for most safe keywords first, then for unsafe and then for both.
		/// </summary>
		public KeywordType Keywordtype;

		/// <summary>
		/// The target name holds simple the TargetObject of the keyword that is being parsed.
		/// This can for example be "Name" to specify that this keyword will be used to put in a "Name" into the parameters list of the resulting command.
		/// </summary>
		public string Targetname;

		/// <summary>
		/// determines if this keyword can also be found with character errors.
		/// </summary>
		public bool UseLike;

		/// <summary>
		/// This Boolean determines if the keyword is active only for the specified or correct LCID.
		/// </summary>
		public bool UseLcid;

	}

}
