/*
 * A recognition rule that passes when one field's region lies wholly inside a search rectangle
 * built around another field's region, with the rectangle sized in multiples of the reference
 * field's height H. Validate first calls Initialize to decide which configured field is the
 * reference (leftField) and which is tested (rightField). It then looks both fields up by
 * ItemName. Bottom, top, right, left and all-around rectangles are tried in that order, each only
 * when its flag is set in Alignment and every earlier try failed. The outcome goes through
 * ReturnSucceed or ReturnFailed from RuleBase, and in Testmode each rectangle tried is logged
 * under one shared detail node.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.Conditions;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.RuleProvider;
using System;
using System.ComponentModel;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.RuleProvider
{
    [Serializable]
	public class CheckFieldAlignment : RuleBase, ICloneable
	{
        /// <summary>
        /// Scales the bottom search band, which is H times (1 + this value) tall, where H is the
        /// reference field's height.
        /// </summary>
        int heightMultiplicator = 5;
        /// <summary>
        /// Flags read by Validate; with this default the bottom band is tried first, then the right
        /// band.
        /// </summary>
        Alignments alignment = Alignments.Right | Alignments.Bottom;
        /// <summary>
        /// When false, Validate builds no search band at all, so any call with non-null results
        /// fails.
        /// </summary>
        bool autoDistance = true;
        /// <summary>
        /// When true, Initialize may swap the roles of Field1 and Field2, depending on the LCID.
        /// </summary>
        bool checkLcid = false;
        /// <summary>
        /// Sizes the right search band, which is H times (1 + this value) tall and starts above the
        /// reference field by H times half this value, with at least H.
        /// </summary>
        int rightHeightMultiplicator = 4;
        bool initialized = false;
        /// <summary>
        /// Names of the reference (keyword) field and the tested field for the current Validate
        /// call, filled in by Initialize.
        /// </summary>
        string leftField = null;
        string rightField = null;

        /// <summary>
        /// Test-mode detail node; the later entries of one Validate call are nested under it.
        /// </summary>
        RecognitionObjectProcessingDetail detail = null;

		/// <summary>
        /// Gets or sets the heightmultiplicator.
        /// </summary>
        /// <value>The heightmultiplicator.</value>
        [ShowConfigurationAttribute(typeof(IntegerConfiguration), Description = "Height multiplicator", Order = 0)]
        [SerializeToScriptAttribute()]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }
        /// <summary>
        /// Gets or sets the Alignment.
        /// </summary>
        /// <value>The Alignment.</value>
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(EnumConfiguration), Description = "The alignment of the field (related to keyword):", Order = 0)]
        public Alignments Alignment
        {
            get { return alignment; }
            set
            {
                alignment = value;
            }
        }
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(BooleanConfiguration), Description = "Use lcid to set up alignment", Order = 1)]
        public bool CheckLcid
        {
            get { return checkLcid; }
            set { checkLcid = value; }
        }
        [Browsable(true)]
        [SerializeToScript()]
        public bool AutoDistance
        {
            get { return autoDistance; }
            set { autoDistance = value; }
        }
        int bottomDistance = 0;
        [Browsable(true)]
        [SerializeToScript()]
        public int BottomDistance
        {
            get { return bottomDistance; }
            set { bottomDistance = value; }
        }
        /// <summary>
        /// Keyword field, used as the reference unless Initialize swaps the roles.
        /// </summary>
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(FieldnameConfiguration), "", "Fields", "Please select the keyword field:", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Field1
        {
            get { return field1; }
            set { field1 = value; }
        }
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(FieldnameConfiguration), "", "Fields", "Please select the recognition field:", 0)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Field2
        {
            get { return field2; }
            set { field2 = value; }
        }
        string field1;
        string field2;
        int leftDistance = 0;
        [Browsable(true)]
        public int LeftDistance
        {
            get { return leftDistance; }
            set { leftDistance = value; }
        }
        int rightDistance = 0;
        [Browsable(true)]
        public int RightDistance
        {
            get { return rightDistance; }
            set { rightDistance = value; }
        }
        int topDistance = 0;
        [Browsable(true)]
        public int TopDistance
        {
            get { return topDistance; }
            set { topDistance = value; }
        }
        /// <summary>
        /// Read only by the right band in Validate; the field comment above describes how it shapes
        /// that band.
        /// </summary>
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(IntegerConfiguration), Order = 0,Description="Please select right height multiplicator:")]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public int RightHeightMultiplicator
        {
            get
            {
                return rightHeightMultiplicator;
            }
            set
            {
                rightHeightMultiplicator = value;
            }
        }
        /// <summary>
        /// Sets leftField and rightField from Field1 and Field2. The roles swap, making Field2 the
        /// reference, only when CheckLcid is on, Lcids.IsLeftZip(LCID) is false and
        /// Lcids.IsRightZip(LCID) is true. Every other case keeps Field1 as the reference. Validate
        /// calls this on each run, so a changed LCID or field name takes effect without resetting
        /// the rule.
        /// </summary>
        private void Initialize()
        {
            if (checkLcid)
            {
                if (Lcids.IsLeftZip(LCID))
                {
                    leftField= field1;
                    rightField = field2;
                }
                else if (Lcids.IsRightZip(LCID))
                {
                    leftField = field2;
                    rightField = field1;
                }
                else
                {
                    leftField= field1;
                    rightField = field2;
                }
            }
            else
            {
                leftField = field1;
                rightField = field2;
            }
            initialized = true;
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
		public override string ToString()
		{
            return "Alignment";
		}

        /// <summary>
        /// Returns failure for null results, when either field is missing, when AutoDistance is
        /// off, or when no enabled band contains the tested field.
        /// </summary>
        public override bool Validate(RecognitionResult[] results)
        {
            if (results != null)
            {
                // Runs before the lookups so that leftField and rightField reflect the current
                // settings.
                Initialize();
                // FirstOrDefault takes the first result with the given ItemName, so any later
                // result with the same name is ignored.
                RecognitionResult fieldLabel = results.FirstOrDefault(c => c.ItemName == leftField);
                RecognitionResult fieldRecognition = results.FirstOrDefault(c => c.ItemName == rightField);
                if (fieldLabel == null || fieldRecognition == null) return ReturnFailed();
                // In Testmode, this creates the parent detail that all the band logs below attach
                // to.
                if (Testmode)
                {
                    detail = AddDetail("Checking Alignment '" + fieldLabel.Text + "' '" + fieldRecognition.Text + "'");
                }
                // recField holds the reference (leftField) region and recLabel the tested
                // (rightField) region; every band below is measured from recField.
                System.Drawing.Rectangle recField = fieldLabel.Region,
                                         recLabel = fieldRecognition.Region;

                if (Testmode)
                {
                    AddDetail("Label Field '" + fieldLabel.Text + "'", fieldLabel, detail);
                    AddDetail("Recognition Field '" + fieldRecognition.Text + "'", fieldRecognition, detail);
                }

                System.Drawing.Rectangle recTol;
                int tolLeft = recField.X - recField.Height;
                int tolTop = recField.Y;
                int tolWidth = recField.Width;
                int tolHeight = recField.Height;
                bool succeed = false;

                if (autoDistance)
                {
                    // Bottom band: it starts 4H left of the reference field and 10 pixels above
                    // its bottom edge, with width W + 30H and height H*(1 + HeightMultiplicator).
                    // Example: a reference at X=100, Y=200, W=80, H=20 with the default 5 gives
                    // (20, 210, 680, 120), covering x 20..699 and y 210..329.
                    if ((alignment & Alignments.Bottom) == Alignments.Bottom)
                    {
                        tolLeft = recField.X - recField.Height;
                        tolTop = recField.Y;
                        tolHeight += recField.Height * heightMultiplicator;
                        tolLeft -= recField.Height * 3;
                        tolTop = recField.Bottom - 10;
                        tolWidth += recField.Height * 30;
                        recTol = new System.Drawing.Rectangle(tolLeft, tolTop, tolWidth, tolHeight);

                        if (Testmode)
                        {
                            System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                            // These labels use Field1 and Field2 as configured, not the possibly
                            // swapped leftField and rightField.
                            dict.Add("Label '" + field1 + "'", recField);
                            dict.Add("Field '" + field2 + "'", recLabel);
                            if (Testmode)
                            {
                                AddDetail("Checking bottom alignment for the fields", "", dict, detail);
                                AddDetail("Checking region below the label field", recTol, detail);
                            }
                        }
                        // Both the tested field's top-left corner and its bottom-right corner (X +
                        // Width, Y + Height) must lie in the band. Rectangle.Contains excludes the
                        // right and bottom edges, so the bottom-right corner must fall strictly
                        // inside them.
                        succeed = recTol.Contains(new System.Drawing.Point(recLabel.X, recLabel.Y)) && recTol.Contains(new System.Drawing.Point(recLabel.X + recLabel.Width, recLabel.Y + recLabel.Height));
                        if (succeed)
                        {
                            if (Testmode)
                            {
                                AddDetail("Bottom field alignment succeed", detail);
                            }

                        }
                    }
                    // Top band: it starts H left of the reference field and 5H above its top, with
                    // width equal to the reference field's width. When Top is the only flag set,
                    // its height is 6H; with Y=200 and H=20 it covers y 100..219, reaching down to
                    // the reference field's bottom.
                    if (!succeed && (alignment & Alignments.Top) == Alignments.Top)
                    {
                        tolLeft = recField.X - recField.Height;
                        tolTop = recField.Y;

                        tolLeft = recField.X - recField.Height;
                        tolTop -= recField.Height * 5;
                        tolWidth = recField.Width;
                        tolHeight += recField.Height * 5;
                        recTol = new System.Drawing.Rectangle(tolLeft, tolTop, tolWidth, tolHeight);
                        if (Testmode)
                        {
                            System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                            dict.Add("Label '" + field1 + "'", recField);
                            dict.Add("Field '" + field2 + "'", recLabel);
                            AddDetail("Checking top alignment for the fields", "", dict, detail);
                            AddDetail("Checking region above the label field", recTol, detail);
                        }

                        succeed = recTol.Contains(new System.Drawing.Point(recLabel.X, recLabel.Y)) && recTol.Contains(new System.Drawing.Point(recLabel.X + recLabel.Width, recLabel.Y + recLabel.Height));
                        if (succeed)
                        {
                            if (Testmode)
                            {
                                AddDetail("Top field alignment succeed", detail);
                            }
                        }
                    }
                    // Right band: it resets the width and height to the reference field's own size
                    // before growing them.
                    if (!succeed && (alignment & Alignments.Right) == Alignments.Right)
                    {
                        tolLeft = recField.X - recField.Height;
                        tolTop = recField.Y;
                        tolLeft = recField.X - recField.Height;
                        int op;
                        tolWidth = recField.Width;
                        tolHeight = recField.Height;
                        // Integer half of RightHeightMultiplicator, raised to 1 when the halving
                        // gives 0, sets how far the band reaches above the reference. With the
                        // default 4, op is 2. For X=100, Y=200, W=80, H=20 the band is (80, 160,
                        // 680, 100), spanning from 2H above the reference's top to 2H below its
                        // bottom.
                        op = rightHeightMultiplicator / 2;
                        if (op == 0) op = 1;
                        tolTop -= recField.Height * op;
                        tolHeight += recField.Height * rightHeightMultiplicator;
                        // The width grows by 30H beyond the keyword's own width.
                        tolWidth += recField.Height * 30;

                        recTol = new System.Drawing.Rectangle(tolLeft, tolTop, tolWidth, tolHeight);
                        if (Testmode)
                        {
                            System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                            dict.Add("Label '" + field1 + "'", recField);
                            dict.Add("Field '" + field2 + "'", recLabel);
                            AddDetail("Checking right alignment for the fields", "", dict, detail);
                            AddDetail("Checking region right from the label field", recTol, detail);
                        }

                        succeed = recTol.Contains(new System.Drawing.Point(recLabel.X, recLabel.Y)) && recTol.Contains(new System.Drawing.Point(recLabel.X + recLabel.Width, recLabel.Y + recLabel.Height));
                        if (succeed)
                        {
                            if (Testmode)
                            {
                                AddDetail("Right field alignment succeed", detail);
                            }
                        }
                    }
                    // Left band: it starts 21H left of the reference field and 2H above its top.
                    // When Left is the only flag set, the width is W + 30H and the height 5H, so
                    // the band ends 9H past the reference's right edge and 2H below its bottom.
                    if (!succeed && (alignment & Alignments.Left) == Alignments.Left)
                    {
                        tolLeft = recField.X - recField.Height;
                        tolTop = recField.Y;
                        tolLeft -= recField.Height * 20;
                        tolWidth += recField.Height * 30;
                        tolTop -= recField.Height * 2;
                        tolHeight += recField.Height * 4;

                        recTol = new System.Drawing.Rectangle(tolLeft, tolTop, tolWidth, tolHeight);
                        if (Testmode)
                        {
                            System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                            dict.Add("Label '" + field1 + "'", recField);
                            dict.Add("Field '" + field2 + "'", recLabel);
                            AddDetail("Checking left alignment for the fields", "", dict, detail);
                            AddDetail("Checking region left from the label field", recTol, detail);
                        }
                        succeed = recTol.Contains(new System.Drawing.Point(recLabel.X, recLabel.Y)) && recTol.Contains(new System.Drawing.Point(recLabel.X + recLabel.Width, recLabel.Y + recLabel.Height));
                        if (succeed)
                        {
                            if (Testmode)
                            {
                                AddDetail("Left field alignment succeed", detail);
                            }
                        }
                    }
                    // All-around band, tried last: it starts 21H left of the reference and 5H
                    // above its top, and adds 60H to the width and 5H to the height. The bitwise
                    // test needs every flag in Alignments.All to be set in Alignment.
                    if (!succeed && (alignment & Alignments.All) == Alignments.All)
                    {
                        tolLeft = recField.X - recField.Height;
                        tolTop = recField.Y;
                        tolLeft -= recField.Height * 20;
                        tolWidth += recField.Height * 60;
                        tolHeight += recField.Height * 5;
                        tolTop -= recField.Height * 5;
                        recTol = new System.Drawing.Rectangle(tolLeft, tolTop, tolWidth, tolHeight);
                        if (Testmode)
                        {
                            System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle> dict = new System.Collections.Generic.Dictionary<string, System.Drawing.Rectangle>();
                            dict.Add("Label '" + field1 + "'", recField);
                            dict.Add("Field '" + field2 + "'", recLabel);
                            AddDetail("Checking all alignment for the fields", "", dict, null);
                            AddDetail("Checking region around the label field", recTol);
                        }
                        succeed = recTol.Contains(new System.Drawing.Point(recLabel.X, recLabel.Y)) && recTol.Contains(new System.Drawing.Point(recLabel.X + recLabel.Width, recLabel.Y + recLabel.Height));
                        if (succeed)
                        {
                            if (Testmode)
                            {
                                AddDetail("All field alignments succeed", detail);
                            }
                        }
                    }
                }
                // Only a band that contained the tested field counts as success; every other path
                // ends in ReturnFailed.
                if (succeed) return ReturnSucceed();
            }
			return ReturnFailed();
        }
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Copying is handed to CloneObject.Clone, which is given this instance.
            CloneObject co = new CloneObject();
            return co.Clone(this);
        }
    }
}
