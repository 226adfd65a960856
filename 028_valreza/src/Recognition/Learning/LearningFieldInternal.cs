/*
 * Holds one learned keyword of a recognition field: the keyword text and its region, the region of
 * the value beside it, a value pattern, and counters and settings read back from storage. The two
 * Fill methods load an instance from a data reader or a data row, putting in a default for each
 * column that is missing or null. CompareTo and CheckSameColumn decide from text, identifier and
 * region overlap whether two instances describe the same keyword or the same grid column. GetField
 * either merges a newly seen value into a matching row of a table or builds a new instance, while
 * the AddLearningField methods escape their input and write a new keyword through
 * LearningDBAdapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;

namespace valreza.Recognition.Learning
    {
    /// <summary>
    /// Counter and OnLineCounter have no setters, so outside this class they change only through
    /// Fill or GetField.
    /// </summary>
    public class LearningFieldInternal : ILearningField
        {
        /// <summary>
        /// Fill stores 1 when the column is missing or null, and GetField gives every new field 1.
        /// </summary>
        private int counter;
        /// <summary>
        /// -1 when the stored start position is missing, null or unreadable.
        /// </summary>
        private int startposition;
        private double quality;
        private Rectangle region;
        private Rectangle fieldRegion;
        private Alignment alignment;
        private string id;
        private string fieldId;
        private string keywordValue;
        private string regex;
        private string identifier;
        private string fieldType;
        /// <summary>
        /// 0 by default; DoColumnConnect turns true once this reaches 2.
        /// </summary>
        private int onLineCounter;
        private string customValidator;
        /// <summary>
        /// Created empty by the constructor; neither Fill method touches it.
        /// </summary>
        private List<string> valueList;

        #region static

        /// <summary>
        /// Column names that both Fill methods look up by name, in the reader or in the row.
        /// </summary>
        internal static string regionColumn = "Region";
        internal static string fieldRegionColumn = "FieldRegion";
        internal static string counterColumn = "Counter";
        internal static string keywordValueColumn = "Keywordvalue";
        internal static string regexColumn = "Regex";
        internal static string qualityColumn = "Quality";
        internal static string typeColumn = "Type";
        internal static string startPosColumn = "Startposition";
        internal static string IdColumn = "Id";
        internal static string fieldIdColumn = "FieldId";
        /// <summary>
        /// Fallback column that Fill reads only when the FieldId column does not exist.
        /// </summary>
        internal static string fieldIdColumn2 = "FieldName";
        internal static string identifierColumn = "Identifier";
        internal static string alignmentColumn = "Alignment";
        internal static string onLineCounterColumn = "OnLineCounter";
        internal static string customValidatorColumn = "CustomValidator";
        /// <summary>
        /// Fill sets -1 when the column holds DBNull but 1 when the column is missing, so the two
        /// cases stay apart.
        /// </summary>
        private int page;
        internal static string pageColumn = "Page";
        private string addition;
        internal static string additionColumn = "Addition";

        #endregion

        public int Page
            {
            get { return this.page; }
            set { this.page = value; }
            }

        public List<string> ValueList
            {
            get { return valueList; }
            set { valueList = value; }
            }

        public string CustomValidator
            {
            get { return customValidator; }
            set { customValidator = value; }
            }

        public int OnLineCounter
            {
            get { return onLineCounter; }
            }

        public string Id
            {
            get { return id; }
            set { id = value; }
            }

        public string FieldId
            {
            get { return fieldId; }
            set { fieldId = value; }
            }

        public int Counter
            {
            get { return counter; }
            }

        public int Startposition
            {
            get { return startposition; }
            set { startposition = value; }
            }

        public double Quality
            {
            get { return quality; }
            set { quality = value; }
            }

        public Rectangle Region
            {
            get { return region; }
            set { region = value; }
            }

        public Rectangle FieldRegion
            {
            get { return fieldRegion; }
            set { fieldRegion = value; }
            }

        public Alignment Alignment
            {
            get { return alignment; }
            set { alignment = value; }
            }

        public string Keywordvalue
            {
            get { return keywordValue; }
            set { keywordValue = value; }
            }

        public string Regex
            {
            get { return regex; }
            set { regex = value; }
            }

        public string Identifier
            {
            get { return identifier; }
            set { identifier = value; }
            }

        public string FieldType
            {
            get { return fieldType; }
            set { fieldType = value; }
            }

        public string Addition
            {
            get { return addition; }
            set { addition = value; }
            }

        /// <summary>
        /// Quick filling of the properties of a learning field extracted from database
        /// </summary>
        /// <param name="reader">IDataReader holding LearningField information</param>
        /// <returns>true of no errors occured</returns>
        public bool Fill(IDataReader reader)
            {
            // Each column has its own guard that puts in a default. Any exception those guards do
            // not catch lands in the outer catch, which returns false. Fields assigned before the
            // failure keep their new values and later ones keep their old values; nothing is
            // rolled back.
            try
                {
                //Read keywordvalue
                object o = null;
                try
                    {
                    // A reader's name indexer throws IndexOutOfRangeException for an unknown
                    // column, so a missing column and a DBNull value both end up as null.
                    o = reader[keywordValueColumn];
                    keywordValue = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (NullReferenceException ex)
                    {
                    keywordValue = null;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    keywordValue = null;
                    }

                //Read Alignment
                try
                    {
                    o = reader[alignmentColumn];
                    // Enum.Parse throws ArgumentException for a name that is not an Alignment
                    // member. That exception is not caught here, so it ends the whole fill with
                    // false. The DataRow overload instead falls back to TopLeft.
                    alignment = (o != null && o.GetType() != typeof (DBNull))
                                    ? (Alignment) Enum.Parse(typeof (Alignment), o.ToString())
                                    : Alignment.TopLeft;
                    }
                catch (NullReferenceException ex)
                    {
                    alignment = Alignment.TopLeft;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    alignment = Alignment.TopLeft;
                    }

                //Read Region
                try
                    {
                    o = reader[regionColumn];
                    // The stored text is turned into a rectangle by RegionExtensions.ToRectangle;
                    // if it throws anything other than the two caught types, Fill returns false.
                    region = (o != null && o.GetType() != typeof (DBNull))
                                 ? RegionExtensions.ToRectangle(o.ToString())
                                 : Rectangle.Empty;
                    }
                catch (NullReferenceException ex)
                    {
                    region = Rectangle.Empty;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    region = Rectangle.Empty;
                    }

                //Read Id
                try
                    {
                    o = reader[IdColumn];
                    id = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (NullReferenceException ex)
                    {
                    id = null;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    id = null;
                    }

                //Read Custom validator
                try
                    {
                    o = reader[customValidatorColumn];
                    // The custom validator falls back to an empty string, not to null.
                    customValidator = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : "";
                    }
                catch (NullReferenceException ex)
                    {
                    customValidator = "";
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    customValidator = "";
                    }

                //Read Identifier
                try
                    {
                    o = reader[identifierColumn];
                    // A cast is used here, so a value that is not a string throws
                    // InvalidCastException and Fill returns false. The default is "" while the
                    // DataRow overload uses null, and CompareTo treats those two as different
                    // identifiers.
                    identifier = (o != null && o.GetType() != typeof (DBNull)) ? (string) o : "";
                    }
                catch (NullReferenceException ex)
                    {
                    identifier = "";
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    identifier = "";
                    }

                //Read fieldId
                try
                    {
                    // If the FieldId column is missing, the FieldName column is tried; if both are
                    // missing, fieldId becomes null. Each fallback catches only the same exception
                    // type that led into it.
                    o = reader[fieldIdColumn];
                    fieldId = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (NullReferenceException ex)
                    {
                    try
                        {
                        o = reader[fieldIdColumn2];
                        fieldId = (o != null && o.GetType() != typeof(DBNull)) ? o.ToString() : null;
                        }
                    catch (NullReferenceException ex2)
                        {
                        this.fieldId = null;
                        }
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    try
                        {
                        o = reader[fieldIdColumn2];
                        fieldId = (o != null && o.GetType() != typeof(DBNull)) ? o.ToString() : null;
                        }
                    catch (IndexOutOfRangeException ex2)
                        {
                        this.fieldId = null;
                        }
                    }

                //Read regex
                o = reader[regexColumn];
                // Regex and FieldRegion have no guard of their own. If either column is missing,
                // the indexer's exception reaches the outer catch and the columns after them are
                // never read. A DBNull regex becomes "".
                regex = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : "";

                //Read FieldRegion
                o = reader[fieldRegionColumn];
                fieldRegion = (o != null && o.GetType() != typeof (DBNull))
                                  ? RegionExtensions.ToRectangle(o.ToString())
                                  : Rectangle.Empty;

                //Read startposition
                try
                    {
                    o = reader[startPosColumn];
                    // This catch-all also covers Convert.ToInt32 failing on text that is not a
                    // number, so every failure gives -1.
                    startposition = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : -1;
                    }
                catch
                    {
                    startposition = -1;
                    }

                //Read fieldType
                try
                    {
                    o = reader[typeColumn];
                    // "as string" turns a value that is not a string into null rather than
                    // "Custom".
                    fieldType = (o != null && o.GetType() != typeof (DBNull)) ? o as string : "Custom";
                    }
                catch (NullReferenceException ex)
                    {
                    FieldType = "Custom";
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    fieldType = "Custom";
                    }

                //Read page
                try
                    {
                    o = reader[pageColumn];
                    // DBNull gives -1 while a missing column gives 1; see the page field.
                    page = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : -1;
                    }
                catch (NullReferenceException ex)
                    {
                    Page = 1;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    this.Page = 1;
                    }

                //Read counter
                try
                    {
                    o = reader[counterColumn];
                    // The column is read a second time and its text is parsed. A stored "3" gives
                    // 3, while text that is not an integer throws FormatException and makes Fill
                    // return false.
                    counter = (o != null && o.GetType() != typeof(DBNull)) ? int.Parse(reader[counterColumn].ToString()) : 1;
                    }
                catch (NullReferenceException ex)
                    {
                    counter = 1;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    counter = 1;
                    }

                //Read OnLineCounter
                try
                    {
                    o = reader[onLineCounterColumn];
                    // 0 when missing or null; this is the value DoColumnConnect tests.
                    onLineCounter = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : 0;
                    }
                catch (NullReferenceException ex)
                    {
                    onLineCounter = 0;
                    }
                catch (IndexOutOfRangeException ex)
                    {
                    onLineCounter = 0;
                    }
                }
            catch (Exception ex)
                {
                return false;
                }
            return true;
            }

        /// <summary>
        /// Same column-by-column defaults as the reader overload, but DataRow's name indexer throws
        /// ArgumentException for an unknown column, so that is the only type caught per column.
        /// Differences: Counter and FieldRegion are unguarded, a missing regex or identifier
        /// becomes null instead of "", and an unparsable alignment is caught.
        /// </summary>
        public bool Fill(DataRow row)
            {
            try
                {
                //Read keywordvalue
                object o = null;
                try
                    {
                    o = row[keywordValueColumn];
                    keywordValue = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (ArgumentException ex)
                    {
                    keywordValue = null;
                    }

                //Read Alignment
                try
                    {
                    o = row[alignmentColumn];
                    // Enum.Parse also throws ArgumentException for an unknown name, so a bad
                    // alignment text falls back to TopLeft here instead of failing the fill.
                    alignment = (o != null && o.GetType() != typeof (DBNull))
                                    ? (Alignment) Enum.Parse(typeof (Alignment), o.ToString())
                                    : Alignment.TopLeft;
                    }
                catch (ArgumentException ex)
                    {
                    alignment = Alignment.TopLeft;
                    }

                //Read custom validator
                try
                    {
                    o = row[customValidatorColumn];
                    customValidator = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : "";
                    }
                catch (ArgumentException ex)
                    {
                    customValidator = "";
                    }

                //Read Region
                try
                    {
                    o = row[regionColumn];
                    region = (o != null && o.GetType() != typeof (DBNull))
                                 ? RegionExtensions.ToRectangle(o.ToString())
                                 : Rectangle.Empty;
                    }
                catch (ArgumentException ex)
                    {
                    region = Rectangle.Empty;
                    }

                //Read regex
                try
                    {
                    o = row[regexColumn];
                    // Null here, whereas the reader overload gives "" for a DBNull regex.
                    regex = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (ArgumentException ex)
                    {
                    regex = null;
                    }

                //Read Id
                try
                    {
                    o = row[IdColumn];
                    id = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (ArgumentException ex)
                    {
                    id = null;
                    }

                //Read fieldId
                try
                    {
                    o = row[fieldIdColumn];
                    fieldId = (o != null && o.GetType() != typeof (DBNull)) ? o.ToString() : null;
                    }
                catch (ArgumentException ex)
                    {
                    // Falls back to the FieldName column the same way the reader overload does.
                    try
                        {
                        o = row[fieldIdColumn2];
                        fieldId = (o != null && o.GetType() != typeof(DBNull)) ? o.ToString() : null;
                        }
                    catch (ArgumentException ex2)
                        {
                        fieldId = null;
                        }
                    }

                //Read identifier
                try
                    {
                    o = row[identifierColumn];
                    // A value that is not a string becomes null through "as string", the same as a
                    // missing column.
                    identifier = (o != null && o.GetType() != typeof (DBNull)) ? o as string : null;
                    }
                catch (ArgumentException ex)
                    {
                    identifier = null;
                    }

                //Read counter
                o = row[counterColumn];
                // Unguarded: a missing Counter column, or text that int.Parse rejects, makes Fill
                // return false.
                counter = (o != null && o.GetType() != typeof(DBNull)) ? int.Parse(row[counterColumn].ToString()) : 1;
                
                //Read FieldRegion
                o = row[fieldRegionColumn];
                fieldRegion = (o != null && o.GetType() != typeof (DBNull))
                                  ? RegionExtensions.ToRectangle(o.ToString())
                                  : Rectangle.Empty;

                //Read startposition
                try
                    {
                    o = row[startPosColumn];
                    startposition = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : -1;
                    }
                catch
                    {
                    startposition = -1;
                    }

                //Read fieldType
                try
                    {
                    o = row[typeColumn];
                    fieldType = (o != null && o.GetType() != typeof (DBNull)) ? o as string : "Custom";
                    }
                catch (ArgumentException ex)
                    {
                    FieldType = "Custom";
                    }

                //Read page
                try
                    {
                    o = row[pageColumn];
                    // As in the reader overload, DBNull gives -1 and a missing column gives 1.
                    page = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : -1;
                    }
                catch (ArgumentException ex)
                    {
                    Page = 1;
                    }

                //Read OnLineCounter
                try
                    {
                    o = row[onLineCounterColumn];
                    onLineCounter = (o != null && o.GetType() != typeof (DBNull)) ? Convert.ToInt32(o) : 0;
                    }
                catch (ArgumentException ex)
                    {
                    onLineCounter = 0;
                    }
                }
            catch (Exception ex)
                {
                return false;
                }
            return true;
            }

        /// <summary>
        /// new function to compare keywords, as the quality is now eliminated, we use different
        /// factors to compare keywords
        /// </summary>
        /// <param name="other">other learning field for comparison</param>
        /// <returns>true if "this" and "other" are the same keyword instance</returns>
        public bool CompareTo(ILearningField other, LearningConfigurationProfile configurationProfile)
            {
            // Every one of these must hold for a match: both keywords are non-empty, the keywords
            // are equal ignoring case, the identifiers are equal as plain strings (case-sensitive,
            // with null and "" differing), and both the keyword regions and the field regions
            // overlap enough.
            if (other == null)
                return false;
            else
                {
                //this have to check for not setted values
                if (string.IsNullOrEmpty(keywordValue) || string.IsNullOrEmpty(other.Keywordvalue))
                    return false;
                //check keyword-texts
                if (!keywordValue.Equals(other.Keywordvalue, StringComparison.OrdinalIgnoreCase))
                    return false;
                //check identifier, if set
                if (this.identifier != other.Identifier)
                    return false;

                // Half of the smaller keyword height, using integer division. For heights 20 and
                // 31 this gives 10 for width checks and 10/2 = 5 for height checks. The same
                // values are reused for the field regions.
                int threshold = Math.Min(region.Height, other.Region.Height) / 2;
                // The integer result of GetIntersectionPercentage is tested against fixed
                // cut-offs: 25 or below rejects, 60 or above passes with no size check, and
                // anything between needs a size check.
                int intersect = region.GetIntersectionPercentage(other.Region);
                if (intersect <= 25)
                    return false;
                else
                    {
                    // For keyword regions the match is rejected only when both width and height
                    // fail IsSimilar, so a 40 percent overlap survives if either dimension passes.
                    if (intersect < 60 &&
                        !MathExtensions.IsSimilar(region.Width, other.Region.Width, threshold) &&
                        !MathExtensions.IsSimilar(region.Height, other.Region.Height, threshold/2))
                        return false;
                    // Field regions go through the same cut-offs.
                    intersect = this.fieldRegion.GetIntersectionPercentage(other.FieldRegion);
                    if (intersect <= 25)
                        return false;
                    else if (intersect < 60 &&
                             (!MathExtensions.IsSimilar(this.fieldRegion.Width, other.FieldRegion.Width, threshold) ||
                              !MathExtensions.IsSimilar(this.fieldRegion.Height, other.FieldRegion.Height, threshold/2)))
                        return false;
                    return true;
                    }
                }
            }

        /// <summary>
        /// default constructor, inits value list
        /// </summary>
        public LearningFieldInternal()
            {
            // Starting with an empty value list means callers can add to it without checking for
            // null.
            valueList = new List<string>();
            }

        /// <summary>
        /// Keyword and identifier are compared with ==, which is exact and case-sensitive and
        /// treats two nulls as equal, unlike CompareTo. Both field types must parse as GridField;
        /// Enum.Parse throws for a null or unrecognized name, and nothing here catches it.
        /// </summary>
        internal bool CheckSameColumn(ILearningField other)
            {
            if (other != null)
                {
                if (other.Keywordvalue == keywordValue)
                    {
                    //check identifier, if set
                    if (other.Identifier == identifier)
                        {
                        if (((valreza.AF.Common.Recognition.FieldType) Enum.Parse(typeof (valreza.AF.Common.Recognition.FieldType), fieldType) == valreza.AF.Common.Recognition.FieldType.GridField) &&
                            ((valreza.AF.Common.Recognition.FieldType) Enum.Parse(typeof (valreza.AF.Common.Recognition.FieldType), other.FieldType) == valreza.AF.Common.Recognition.FieldType.GridField))
                            {
                            // Both the keyword regions and then the field regions must report a
                            // Top, Bottom or Inside flag in the value GetAlignment returns; any
                            // one flag is enough for each pair.
                            Alignment a = region.GetAlignment(other.Region, 3);
                            if ((a & Alignment.Top) == Alignment.Top ||
                                (a & Alignment.Bottom) == Alignment.Bottom || (a & Alignment.Inside) == Alignment.Inside)
                                {
                                a = fieldRegion.GetAlignment(other.FieldRegion, 3);
                                if ((a & Alignment.Top) == Alignment.Top ||
                                    (a & Alignment.Bottom) == Alignment.Bottom || (a & Alignment.Inside) == Alignment.Inside)
                                    return true;
                                }
                            }
                        }
                    }
                }
            return false;
            }

        internal bool DoColumnConnect()
            {
            // True once OnLineCounter is at least 2. For example, 1 gives 1 + 1 = 2, which is
            // below 3, so false; 2 gives 3, so true.
            if (!((OnLineCounter + 1) < 3))
                return true;
            else
                return false;
            }

        /// <summary>
        /// The table passed in is read but never changed; any merge happens only on the returned
        /// object, and the caller must store it.
        /// </summary>
        public static LearningFieldInternal GetField(
            string fieldId,
            string fieldValue,
            Rectangle fieldRegion,
            string keywordValue,
            int startPosition,
            Rectangle keywordRegion,
            string identifier,
            Alignment alignment,
            string fieldType,
            DataTable table)
            {
            // Empty strings are rejected with ArgumentNullException as well as nulls.
            if (string.IsNullOrEmpty(fieldId))
                throw new ArgumentNullException("fieldId");

            if (string.IsNullOrEmpty(fieldValue))
                throw new ArgumentNullException("fieldValue");

            string regex = string.Empty;

            // No quote escaping is done here, unlike in AddLearningField.
            regex = fieldValue.ToRegex();

            // At this point newField holds only what CompareTo reads: keyword, keyword region,
            // field region and identifier.
            var newField = new LearningFieldInternal();

            //Setzen des neuen Schlüsselwortes
            newField.keywordValue = keywordValue;

            //Setzen der Schlüsselworts-Region
            newField.region = keywordRegion;

            //Setzen der Ausrichtung
            newField.alignment = alignment;

            newField.FieldRegion = fieldRegion;

            newField.identifier = identifier;

            // The table must not be null. The first row that matches wins, and the rows after it
            // are not looked at.
            foreach (DataRow row in table.Rows)
                {
                //new LearningField found...
                var lf = new LearningFieldInternal();
                // Fill's result is ignored, so a row that failed partway is still compared using
                // whatever values it got.
                lf.Fill(row);
                // CompareTo does not look at field ids, so a match depends only on keyword,
                // identifier and regions. The new pattern is appended with "|" unless the stored
                // pattern already contains it as a substring: stored "A" plus new "B" gives "A|B",
                // while stored "A|B" or "AB" plus new "B" stays as it was.
                if (newField.CompareTo(lf, null))
                    {
                    //...keyword exists already so add/replace old regex with new if not already exists
                    if (lf.regex != regex && !lf.regex.Contains(regex))
                        lf.regex = lf.regex + "|" + regex;
                    //change position if exists
                    if (lf.startposition != startPosition)
                        {
                        // Only when the start position really changes is the field region also
                        // looked at, and it is replaced only if the new one is wider.
                        lf.startposition = startPosition;
                        if (newField.fieldRegion.Width > lf.fieldRegion.Width)
                            {
                            lf.fieldRegion = newField.fieldRegion;
                            }
                        }

                    regex = null;
                    // The returned field keeps the row's id, counter, field id, type and page.
                    return lf;
                    }
                }
            // No row matched, so a new field is returned with no id and a counter of 1. Its page
            // stays 0 and its custom validator stays null because nothing sets them on this path.
            newField.counter = 1;
            newField.id = null;
            newField.regex = regex;
            newField.startposition = startPosition;
            newField.fieldRegion = fieldRegion;
            newField.fieldId = fieldId;
            newField.identifier = identifier;
            newField.fieldType = fieldType;
            newField.onLineCounter = 0;
            regex = null;
            return newField;
            }


        /// <summary>
        /// Adds a new learning field definition for the specified fieldId to database
        /// </summary>
        /// <param name="fieldId">field identifier</param>
        /// <param name="fieldValue">examined value from field ocr</param>
        /// <param name="fieldRegion">exact region of field in document</param>
        /// <param name="keywordValue">keyword next to field</param>
        /// <param name="startPosition">tells to look from left for keyword instead of right (-1 or 1)</param>
        /// <param name="keywordRegion">regin of keyword on document</param>
        /// <param name="identifier">cutter keyword to identify template</param>
        /// <param name="alignment">alignment that is could be used</param>
        public static void AddLearningField(string fieldId,
                                            string fieldValue,
                                            Rectangle fieldRegion,
                                            string keywordValue,
                                            int startPosition,
                                            Rectangle keywordRegion,
                                            string identifier,
                                            Alignment alignment,
                                            string customValidator,
                                            int page,
                                            string addition,
                                            IDbConnection connection)
            {
            // Same as the full overload, with no configuration profile.
            AddLearningField(fieldId, fieldValue, fieldRegion, keywordValue, startPosition, keywordRegion, identifier, alignment, customValidator,page,addition,null, connection);
            }

        public static void AddLearningField(string fieldId,
                                            string fieldValue,
                                            Rectangle fieldRegion,
                                            string keywordValue,
                                            int startPosition,
                                            Rectangle keywordRegion,
                                            string identifier,
                                            Alignment alignment,
                                            string customValidator,
                                            int page,
                                            string addition,
                                            LearningConfigurationProfile configurationProfile,
                                            IDbConnection connection)
            {
            // Empty strings are rejected with ArgumentNullException as well as nulls.
            if (string.IsNullOrEmpty(fieldId))
                throw new ArgumentNullException("fieldId");

            if (string.IsNullOrEmpty(fieldValue))
                throw new ArgumentNullException("fieldValue");

            // The field type is looked up in the database before anything is written for this
            // field.
            FieldType fieldType = LearningDBAdapter.GetFieldType(fieldId, connection);

            string regex = string.Empty;

            // Each single quote is doubled, which is the SQL escape for a quote inside a string
            // literal. keywordValue must not be null, because Replace is called on it.
            fieldValue = fieldValue.Replace("'", "''");
            keywordValue = keywordValue.Replace("'", "''");

            // The pattern is built from the escaped text, so "O'Neil" becomes "O''Neil" before
            // ToRegex sees it.
            regex = fieldValue.ToRegex();

            LearningDBAdapter.createNewKeyword(fieldId, keywordValue, fieldType, keywordRegion, fieldRegion, identifier,
                                               alignment,
                                               regex, startPosition, customValidator, page, configurationProfile, connection);
            // The addition is written only after the keyword, and only when it is non-empty.
            if (!string.IsNullOrEmpty(addition))
                LearningDBAdapter.AddAdditionToField(fieldId, addition, connection);
            }


        /// <summary>
        /// Adds a new learning field definition for the specified fieldId to database
        /// </summary>
        /// <param name="fieldId">field identifier</param>
        /// <param name="fieldValue">examined value from field ocr</param>
        /// <param name="fieldRegion">exact region of field in document</param>
        /// <param name="keywordValue">keyword next to field</param>
        /// <param name="startPosition">tells to look from left for keyword instead of right (-1 or 1)</param>
        /// <param name="keywordRegion">regin of keyword on document</param>
        /// <param name="identifier">cutter keyword to identify template</param>
        /// <param name="alignment">alignment that is could be used</param>
        public static void AddLearningFieldRegex(string fieldId,
                                                 string fieldValue,
                                                 Rectangle fieldRegion,
                                                 string keywordValue,
                                                 int startPosition,
                                                 Rectangle keywordRegion,
                                                 string identifier,
                                                 Alignment alignment,
                                                 string customValidator,
                                                 int page,
                                                 string addition,
                                                 IDbConnection connection)
            {
            // Same as the full overload, with no configuration profile.
            AddLearningFieldRegex(fieldId, fieldValue, fieldRegion, keywordValue, startPosition, keywordRegion, identifier, alignment, customValidator,
                                  page,addition,null, connection);
            }

        public static void AddLearningFieldRegex(string fieldId,
                                                 string fieldValue,
                                                 Rectangle fieldRegion,
                                                 string keywordValue,
                                                 int startPosition,
                                                 Rectangle keywordRegion,
                                                 string identifier,
                                                 Alignment alignment,
                                                 string customValidator,
                                                 int page,
                                                 string addition,
                                                 LearningConfigurationProfile configurationProfile,
                                                 IDbConnection connection)
            {
            // Checks and escaping match AddLearningField; the only difference is how the pattern
            // is made.
            if (string.IsNullOrEmpty(fieldId))
                throw new ArgumentNullException("fieldId");

            if (string.IsNullOrEmpty(fieldValue))
                throw new ArgumentNullException("fieldValue");

            FieldType fieldType = LearningDBAdapter.GetFieldType(fieldId, connection);

            string regex = string.Empty;

            fieldValue = fieldValue.Replace("'", "''");
            keywordValue = keywordValue.Replace("'", "''");

            // The escaped value is stored as the pattern exactly as given, without passing through
            // ToRegex.
            regex = fieldValue;

            LearningDBAdapter.createNewKeyword(fieldId, keywordValue, fieldType, keywordRegion, fieldRegion, identifier,
                                               alignment,
                                               regex, startPosition, customValidator, page, configurationProfile, connection);
            if (!string.IsNullOrEmpty(addition))
                LearningDBAdapter.AddAdditionToField(fieldId, addition, connection);
            }
        }
    }
