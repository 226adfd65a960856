namespace valreza.Recognition.Analyzer
{
	using System;
    using System.Drawing;

	using CaptureThis.Common.Recognition;
    using AF.Common;
    using ConfigurationForms;
    using Attributes;
    using AF.Common.Attributes;

	/// <summary>
	/// Analyzer that connects the contents of several fields and saves them into a target field.
	/// </summary>
	[Serializable()]
	public class ConnectFields : AnalyzerBase
	{
        public ConnectFields()
        {
        }

        string[] fields;

        /// <summary>
        /// Fields to be connected. 
        /// </summary>
        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        string targetField;

        /// <summary>
        /// The field to save the result as. If it already has a result, it will be overwritten.
        /// </summary>
        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the name of the target field:", 1)]
        public string TargetField
        {
            get { return targetField; }
            set { targetField = value; }
        }

        bool insertSpace = true;

        /// <summary>
        /// Inserts a space (' ') between the fields if checked.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Insert spaces (' ') between field contents:", 2)]
        public bool InsertSpace
        {
            get { return insertSpace; }
            set { insertSpace = value; }
        }

		/// <summary>
		/// Analyze performs the analysis of recognition result values.
		/// </summary>
		/// <returns>Returns true if the analysis was successful, otherwise returns false.</returns>
		public override bool Analyze()
		{
            // Without a target field nothing is written, and base.Analyze is skipped.
            if (string.IsNullOrEmpty(targetField)) return false;
            string s = "";
            Rectangle r = new Rectangle();
            if (fields != null && fields.Length > 0)
            {
                foreach (string field in fields)
                {
                    RecognitionResult rr = GetRecognitionResult(field);
                    if (rr != null)
                    {
                        // Starts from the first region found. Afterwards each region widens the
                        // union, computed as min of left/top and max of right/bottom. Example:
                        // (10,10,5,5) and (20,0,5,5) give (10,0,15,15).
                        if (r == Rectangle.Empty) r = rr.Region;
                        r = new Rectangle(Math.Min(r.X, rr.Region.X), Math.Min(r.Y, rr.Region.Y), Math.Max(r.Right, rr.Region.Right) - Math.Min(r.X, rr.Region.X), Math.Max(r.Bottom, rr.Region.Bottom) - Math.Min(r.Top, rr.Region.Top));
                        // Empty texts are skipped, so no double spaces appear. Their regions still
                        // widen the box.
                        if (insertSpace && s.Length > 0 && rr.Text != "") s += " ";
                        if (rr.Text != "") s += rr.Text;
                    }
                }
            }

            RecognitionResult rres = GetRecognitionResult(targetField);
            // An existing target is only overwritten when the joined text is non-empty. An empty
            // join leaves it untouched and creates nothing.
            if (rres != null)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    rres.Text = s;
                    rres.Region = r;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(s))
                {
                    this.Results.AddResult(this.CreateRecognitionResult(s, r, targetField, RecognitionType.Free), false);
                }
            }
            return base.Analyze();
		}
	
		#region ToString
		
		/// <summary>
		/// Overridden ToString() function; Returns the name of the analyzer in plain text.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
            return "Connect field contents";
		}

		#endregion
	}
}
