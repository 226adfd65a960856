/*
 * Holds the serializable, cloneable settings objects for a CSV import or export: field mappings,
 * file name and location, named file-name parts, and text layout such as separators, quoting,
 * encoding and formats. CSVImportExportSettings gathers one structure, field and file section for
 * import and a second set for export. The export set counts in equality only when
 * DifferentSettingsForExport is set. Each class implements value equality and a hash built as 37
 * plus each member's hash times 397. Each Clone creates a fresh instance and fills it through
 * WriteDataTo, which nested sections also use to copy their children. Indexers search lists
 * linearly by Position, Name or FieldIndex and return null on a miss, while indexer setters throw
 * for unknown keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.AF.Common.CSVImportExport
{
    #region CSVImportExportFileInfoContainer

    /// <summary>
    /// Keeps file-info entries in a list and treats it as a set keyed by Position or by Name;
    /// equality ignores the order of the list.
    /// </summary>
    [Serializable]
    public class CSVImportExportFileInfoContainer :
        IEquatable<CSVImportExportFileInfoContainer>,
        ICloneable
    {
        #region properties

        /// <summary>
        /// Created once in the constructor and never replaced; WriteDataTo adds to another
        /// container's list instead of replacing it.
        /// </summary>
        private readonly List<CSVImportExportFileInfo> _fileInfos;

        /// <summary>
        /// The getter returns the first entry whose Position matches, or null when none does.
        /// </summary>
        public CSVImportExportFileInfo this[int position]
        {
            get
            {
                return _fileInfos.FirstOrDefault(v => v.Position == position);
            }
            set
            {
                // Setting only replaces an existing position: when no entry has it,
                // ArgumentOutOfRangeException is thrown and the list stays unchanged.
                if (_fileInfos.All(v => !(v.Position == position)))
                {
                    // Position existiert noch nicht, then throw an Exception
                    throw new ArgumentOutOfRangeException("position");
                }
                // The first matching entry is removed and the new value is appended at the end, so
                // list order changes and the value's own Position is stored as given rather than
                // set to the key.
                var info = _fileInfos.First(v => v.Position == position);
                _fileInfos.Remove(info);
                _fileInfos.Add(value);
            }
        }

        /// <summary>
        /// Name lookup is ordinal and case-sensitive, so "Part" and "part" are different keys;
        /// Equals is called on each stored Name, so entries are expected to carry a non-null Name.
        /// </summary>
        public CSVImportExportFileInfo this[string name]
        {
            get
            {
                return _fileInfos.FirstOrDefault(v => v.Name.Equals(name, StringComparison.Ordinal));
            }
            set
            {
                // Same rule as the position setter: an unknown name throws and leaves the list
                // untouched.
                if (_fileInfos.All(v => !v.Name.Equals(name, StringComparison.Ordinal)))
                {
                    // Position existiert noch nicht, then throw an Exception
                    throw new ArgumentOutOfRangeException("name");
                }
                // Replaces the first entry with that name; the new value goes to the end and keeps
                // whatever Name it already has.
                var info = _fileInfos.First(v => v.Name.Equals(name, StringComparison.Ordinal));
                _fileInfos.Remove(info);
                _fileInfos.Add(value);
            }
        }

        #endregion properties

        #region ctor

        public CSVImportExportFileInfoContainer()
        {
            _fileInfos = new List<CSVImportExportFileInfo>();
        }

        #endregion ctor

        #region methods

        #region IEquatable
        /// <summary>
        /// Sorts both lists by Name and then compares them pairwise with
        /// CSVImportExportFileInfo.Equals, so {B at 2, A at 1} equals {A at 1, B at 2}.
        /// </summary>
        public bool Equals(CSVImportExportFileInfoContainer other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var left = _fileInfos.OrderBy(v => v.Name);
            var right = other._fileInfos.OrderBy(v => v.Name);
            return left.SequenceEqual(right);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportFileInfoContainer);
        }

        /// <summary>
        /// Adds each entry's hash times 397 to 37; because addition ignores order, equal containers
        /// hash alike, and an empty container hashes to 37.
        /// </summary>
        public override int GetHashCode()
        {
            var hashcode = 37;
            foreach (var fileInfo in _fileInfos)
            {
                hashcode += fileInfo.GetHashCode() * 397;
            }
            return hashcode;
        }
        #endregion IEquatable

        #region ICloneable
        /// <summary>
        /// Starts from an empty container, so the result holds exactly one clone of each of this
        /// container's entries.
        /// </summary>
        public object Clone()
        {
            var result = new CSVImportExportFileInfoContainer();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Appends a clone of each entry without clearing the target first; a null target is
        /// ignored without error.
        /// </summary>
        public void WriteDataTo(CSVImportExportFileInfoContainer other)
        {
            if (other == null)
            {
                return;
            }
            foreach (var info in _fileInfos)
            {
                other._fileInfos.Add((CSVImportExportFileInfo)info.Clone());
            }
        }
        #endregion ICloneable
        #endregion methods
    }
    #endregion CSVImportExportFileInfoContainer

    #region CSVImportExportField

    /// <summary>
    /// Describes one column mapping between a source and a destination name, together with padding,
    /// length, format and sign options used when a value is written or read.
    /// </summary>
    [Serializable]
    public class CSVImportExportField :
        IEquatable<CSVImportExportField>,
        ICloneable
    {
        #region ctor

        /// <summary>
        /// FieldIndex starts at -1, so a new field counts as unindexed; the FieldSettings indexer
        /// setter replaces values of zero or below with its key.
        /// </summary>
        public CSVImportExportField()
        {
            FieldIndex = -1;
        }
        #endregion ctor

        #region properties

        public string SourceFieldname { get; set; }
        public string DestinationFieldname { get; set; }
        /// <summary>
        /// Tells whether SourceFieldname and DestinationFieldname currently hold swapped values;
        /// CSVImportExportFieldSettings.SwitchSourceDestinationNames reads and updates it.
        /// </summary>
        public bool SourceAndDestinationSwitched { get; set; }
        public int FieldIndex { get; set; }
        public Type FieldType { get; set; }
        public string DefaultValue { get; set; }
        public bool Optional { get; set; }
        public string TableName { get; set; }
        public string FillLeftValue { get; set; }
        public string FillRightValue { get; set; }
        public int Length { get; set; }
        public string Format { get; set; }
        public int DecimalDigits { get; set; }

        public bool TryFieldAfterTable { get; set; }
        public bool WriteSignForNumbers { get; set; }
        public bool WriteSignForNumbersAtStart { get; set; }

        #endregion properties

        #region methods

        #region IEquatable
        /// <summary>
        /// Compares property by property and returns false at the first difference; for strings, ==
        /// and the ordinal comparisons both test exact character equality, and null equals only
        /// null.
        /// </summary>
        public bool Equals(CSVImportExportField other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (DefaultValue != other.DefaultValue)
            {
                return false;
            }
            if (Optional != other.Optional)
            {
                return false;
            }
            if (TableName != other.TableName)
            {
                return false;
            }
            if (FillLeftValue != other.FillLeftValue)
            {
                return false;
            }
            if (FillRightValue != other.FillRightValue)
            {
                return false;
            }
            if (Length != other.Length)
            {
                return false;
            }
            if (Format != other.Format)
            {
                return false;
            }
            if (DecimalDigits != other.DecimalDigits)
            {
                return false;
            }
            if (TryFieldAfterTable != other.TryFieldAfterTable)
            {
                return false;
            }
            if (WriteSignForNumbers != other.WriteSignForNumbers)
            {
                return false;
            }
            if (WriteSignForNumbersAtStart != other.WriteSignForNumbersAtStart)
            {
                return false;
            }
            if (String.Equals(SourceFieldname, other.SourceFieldname, StringComparison.Ordinal) == false)
            {
                return false;
            }
            if (String.Equals(DestinationFieldname, other.DestinationFieldname, StringComparison.Ordinal) == false)
            {
                return false;
            }
            if (FieldIndex != other.FieldIndex)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportField);
        }

        /// <summary>
        /// Sums each member's hash times 397 onto 37, hashing null strings as the empty string, so
        /// a null and an empty name give the same contribution.
        /// </summary>
        public override int GetHashCode()
        {
            return 37 +
                ((SourceFieldname ?? String.Empty).GetHashCode() * 397 +
                 (DestinationFieldname ?? String.Empty).GetHashCode() * 397 +
                 (DefaultValue ?? String.Empty).GetHashCode() * 397 +
                 FieldIndex.GetHashCode() * 397 +
                 Optional.GetHashCode() * 397 +
                 (TableName ?? String.Empty).GetHashCode() * 397 +
                 (FillLeftValue ?? String.Empty).GetHashCode() * 397 +
                 (FillRightValue ?? String.Empty).GetHashCode() * 397 +
                 Length.GetHashCode() * 397 +
                 (Format ?? String.Empty).GetHashCode() * 397 +
                 DecimalDigits.GetHashCode() * 397 +
                 TryFieldAfterTable.GetHashCode() * 397 +
                 WriteSignForNumbersAtStart.GetHashCode() * 397 +
                 WriteSignForNumbers.GetHashCode() * 397);
        }
        #endregion IEquatable

        #region ICloneable
        public object Clone()
        {
            var result = new CSVImportExportField();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Copies every property onto the target one by one; a null target is ignored without
        /// error.
        /// </summary>
        public void WriteDataTo(CSVImportExportField other)
        {
            if (other == null)
                return;
            other.SourceFieldname = SourceFieldname;
            other.DestinationFieldname = DestinationFieldname;
            other.SourceAndDestinationSwitched = SourceAndDestinationSwitched;
            other.FieldIndex = FieldIndex;
            other.FieldType = FieldType;
            other.DefaultValue = DefaultValue;
            other.Optional = Optional;
            other.TableName = TableName;
            other.FillLeftValue = FillLeftValue;
            other.FillRightValue = FillRightValue;
            other.Length = Length;
            other.Format = Format;
            other.DecimalDigits = DecimalDigits;
            other.TryFieldAfterTable = TryFieldAfterTable;
            other.WriteSignForNumbers = WriteSignForNumbers;
            other.WriteSignForNumbersAtStart = WriteSignForNumbersAtStart;
        }
        #endregion ICloneable

        /// <summary>
        /// Null names or type appear as empty text in the interpolated summary.
        /// </summary>
        public override string ToString()
        {
            return $"Src: {SourceFieldname}, Dest: {DestinationFieldname}, FT: {FieldType}";
        }

        #endregion methods
    }
    #endregion CSVImportExportField

    #region CSVImportExportFieldSettings

    /// <summary>
    /// Holds the ordered list of field mappings for one direction and offers lookup, add, delete
    /// and orientation helpers over it.
    /// </summary>
    [Serializable]
    public class CSVImportExportFieldSettings :
        IEquatable<CSVImportExportFieldSettings>,
        ICloneable
    {
        #region ctor

        public CSVImportExportFieldSettings()
        {
            Fields = new List<CSVImportExportField>();
        }
        #endregion ctor

        #region properties

        /// <summary>
        /// The public setter allows Fields to become null; the AddField overloads and DeleteField
        /// recreate an empty list in that case.
        /// </summary>
        public List<CSVImportExportField> Fields { get; set; }

        /// <summary>
        /// Brings every field to the requested orientation: only fields whose flag differs swap
        /// their names. For example, Source "A" and Dest "B" with the flag false become Source "B"
        /// and Dest "A" with the flag true; a second call with true changes nothing, and a call
        /// with false swaps them back.
        /// </summary>
        public void SwitchSourceDestinationNames(bool sourceAndDestinationSwitched = true)
        {
            foreach (var field in Fields)
            {
                if (field.SourceAndDestinationSwitched != sourceAndDestinationSwitched)
                {
                    var sourceName = field.SourceFieldname;
                    field.SourceFieldname = field.DestinationFieldname;
                    field.DestinationFieldname = sourceName;
                    field.SourceAndDestinationSwitched = sourceAndDestinationSwitched;
                }
            }
        }
        
        /// <summary>
        /// The getter returns the first field whose FieldIndex matches, or null when none does.
        /// </summary>
        public CSVImportExportField this[int fieldIndex]
        {
            get
            {
                return Fields.FirstOrDefault(v => v.FieldIndex == fieldIndex);
            }
            set
            {
                // Replacing a missing index throws with the requested index as the actual value,
                // and Fields is not changed.
                if (Fields.All(v => !(v.FieldIndex == fieldIndex)))
                {
                    // Position existiert noch nicht, then throw an Exception
                    throw new ArgumentOutOfRangeException(nameof(fieldIndex), fieldIndex, $"Kein Feld mit dem angegebenen Index existiert");
                }
                var setting = Fields.First(v => v.FieldIndex == fieldIndex);
                Fields.Remove(setting);
                // A replacement whose FieldIndex is zero or negative, such as the constructor
                // default of -1, takes the key; setting this[3] to a new field stores it with
                // FieldIndex 3, while a positive index on the value is kept as it is.
                if (value.FieldIndex <= 0)
                {
                    value.FieldIndex = fieldIndex;
                }
                // The replacement goes to the end of Fields, which moves it in list order; that
                // order matters to Equals.
                Fields.Add(value);
            }
        }
        #endregion properties

        #region methods

        #region IEquatable
        /// <summary>
        /// Two null lists count as equal; otherwise the lists must match in the same order, field
        /// by field, so the same fields in a different order make the settings unequal.
        /// </summary>
        public bool Equals(CSVImportExportFieldSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (Fields == null && other.Fields != null)
            {
                return false;
            }
            if (other.Fields == null && Fields != null)
            {
                return false;
            }
            if (Fields != null && other.Fields != null && Fields.SequenceEqual(other.Fields) == false)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportFieldSettings);
        }

        /// <summary>
        /// A null list hashes to 37 * 397 = 14689 and an empty list to 37, so the two states
        /// differ, just as Equals treats them as unequal.
        /// </summary>
        public override int GetHashCode()
        {
            var hashcode = 37;
            if (Fields == null)
            {
                hashcode *= 397;
            }
            else
            {
                foreach (var field in Fields)
                {
                    hashcode += field.GetHashCode() * 397;
                }
            }
            return hashcode;
        }
        #endregion IEquatable

        #region ICloneable
        public object Clone()
        {
            var result = new CSVImportExportFieldSettings();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Gives the target a new list of cloned fields, so its previous fields are discarded and
        /// edits to field objects on one side do not reach the other.
        /// </summary>
        public void WriteDataTo(CSVImportExportFieldSettings other)
        {
            if (other == null)
                return;
            other.Fields = new List<CSVImportExportField>();
            foreach (var export in Fields)
            {
                other.Fields.Add(export.Clone() as CSVImportExportField);
            }
        }
        #endregion ICloneable

        /// <summary>
        /// List.Remove uses the value equality of CSVImportExportField, so the first field equal in
        /// all compared properties is removed, even if it is a different instance; a null list is
        /// only reset to empty.
        /// </summary>
        public void DeleteField(CSVImportExportField field)
        {
            if (Fields == null)
            {
                Fields = new List<CSVImportExportField>();
                return;
            }
            Fields.Remove(field);
        }

        public CSVImportExportField AddField()
        {
            if (Fields == null)
            {
                Fields = new List<CSVImportExportField>();
            } 

            // A new field gets placeholder names so that the name lookups, which call Equals on
            // stored names, still work.
            var result = new CSVImportExportField { SourceFieldname = "Nicht definiert", DestinationFieldname = "Nicht definiert" };
            Fields.Add(result);
            return result;
        }

        /// <summary>
        /// Returns the existing field when both names match ordinally, and then ignores
        /// defaultValue and optional. For example, AddField("A","B","1") followed by
        /// AddField("A","B","2") returns the same object, whose DefaultValue stays "1".
        /// </summary>
        public CSVImportExportField AddField(string sourceName, string destinationName, string defaultValue = null, bool optional = false)
        {
            if (Fields == null)
            {
                Fields = new List<CSVImportExportField>();
            }

            // Equals is called on each stored name, so every field in the list needs non-null
            // source and destination names here.
            if (Fields.Any(v => v.SourceFieldname.Equals(sourceName, StringComparison.Ordinal) && v.DestinationFieldname.Equals(destinationName, StringComparison.Ordinal)))
            {
                return Fields.First(v => v.SourceFieldname.Equals(sourceName, StringComparison.Ordinal) && v.DestinationFieldname.Equals(destinationName, StringComparison.Ordinal));
            }
            var result = new CSVImportExportField
            {
                DestinationFieldname = destinationName,
                SourceFieldname = sourceName,
                DefaultValue = defaultValue,
                Optional = optional,
            };

            Fields.Add(result);
            return result;
        }


        /// <summary>
        /// Contains uses value equality, so a distinct field equal to one already present is not
        /// added, and the caller's instance then stays outside the list.
        /// </summary>
        public void AddField(CSVImportExportField field)
        {
            if (Fields == null)
            {
                Fields = new List<CSVImportExportField>();
            }
            if(Fields.Contains(field)==false)
            Fields.Add(field);
        }

        /// <summary>
        /// Liefert ein ExportField anhand der Quelle
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public CSVImportExportField GetFieldBySourcename(string name)
        {
            // A null or empty name returns null without searching; otherwise the first field with
            // an ordinally equal source name is returned.
            if (String.IsNullOrEmpty(name)==false)
            {
                return Fields.FirstOrDefault(v => v.SourceFieldname.Equals(name, StringComparison.Ordinal));
            }
            return null;
        }
        /// <summary>
        /// Liefert ein ExportField anhand des Names
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public CSVImportExportField GetFieldByTargetname(string name)
        {
            // Same rule as the source lookup, applied to the destination name.
            if (String.IsNullOrEmpty(name) == false)
            {
                return Fields.FirstOrDefault(v => v.DestinationFieldname.Equals(name, StringComparison.Ordinal));
            }
            return null;
        }
        #endregion methods
    }
    #endregion CSVImporExportFieldSettings

    #region CSVImporExportFileSettings

    /// <summary>
    /// Describes where a file is read or written and how named parts are encoded in its file name.
    /// </summary>
    [Serializable]
    public class CSVImportExportFileSettings :
        IEquatable<CSVImportExportFileSettings>,
        ICloneable
    {
        #region ctor

        public CSVImportExportFileSettings()
        {
            FileInformation = new CSVImportExportFileInfoContainer();
        }
        #endregion ctor

        #region ICloneable
        public object Clone()
        {
            var result = new CSVImportExportFileSettings();
            WriteDataTo(result);
            return result;
        }
        #endregion ICloneable

        #region IEquatable
        /// <summary>
        /// Compares the flags, the part character, the ordinal Filename and Folder, and
        /// AppendContent first. Only when all of these match are the FileInformation containers
        /// compared, with a null container on this side treated as empty; that empty container is
        /// still unequal to a null on the other side.
        /// </summary>
        public bool Equals(CSVImportExportFileSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (UseSpecificFile == other.UseSpecificFile && UseSpecificFolder == other.UseSpecificFolder &&
                FileContainsInformation == other.FileContainsInformation &&
                FileInfoPartCharacter == other.FileInfoPartCharacter && String.Equals(Filename, other.Filename, StringComparison.Ordinal) && String.Equals(Folder, other.Folder, StringComparison.Ordinal) && AppendContent == other.AppendContent)
            {
                return (FileInformation ?? new CSVImportExportFileInfoContainer()).Equals(other.FileInformation);
            }
            return false;
        }
        #endregion IEquatable

        #region properties
        public bool UseSpecificFile { get; set; }
        public bool UseSpecificFolder { get; set; }
        public string Filename { get; set; }
        public string Folder { get; set; }
        public bool FileContainsInformation { get; set; }
        public char FileInfoPartCharacter { get; set; }
        public CSVImportExportFileInfoContainer FileInformation { get; set; }
        public bool AppendContent { get; set; }

        #endregion properties

        #region methods

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportFileSettings);
        }

        /// <summary>
        /// A null FileInformation hashes like an empty container, which contributes 37 * 397.
        /// </summary>
        public override int GetHashCode()
        {
            return 37 +
                (UseSpecificFile.GetHashCode() * 397 +
                UseSpecificFolder.GetHashCode() * 397 +
                (Filename ?? String.Empty).GetHashCode() * 397 +
                (Folder ?? String.Empty).GetHashCode() * 397 +
                AppendContent.GetHashCode() * 397 +
                (FileInformation ?? new CSVImportExportFileInfoContainer()).GetHashCode() * 397);
        }

        /// <summary>
        /// Copies every property onto the target; a null target is ignored without error.
        /// </summary>
        public void WriteDataTo(CSVImportExportFileSettings other)
        {
            if (other == null)
                return;
            other.UseSpecificFile = UseSpecificFile;
            other.UseSpecificFolder = UseSpecificFolder;
            other.Filename = Filename;
            other.Folder = Folder;
            other.FileContainsInformation = FileContainsInformation;
            other.FileInfoPartCharacter = FileInfoPartCharacter;
            other.FileInformation = FileInformation;
            other.AppendContent = AppendContent;
        }
        #endregion methods
    }
    #endregion CSVImporExportFileSettings

    #region CSVImportExportSettings

    /// <summary>
    /// The top-level import/export profile; its ToString and Description identify it to the user.
    /// </summary>
    [Serializable]
    public class CSVImportExportSettings :
        ICloneable,
        IEquatable<CSVImportExportSettings>
    {
        #region ctor

        /// <summary>
        /// All six sections are created, so none of them is null on a new instance.
        /// </summary>
        public CSVImportExportSettings()
        {
            StructureSettings = new CSVImportExportStructureSettings();
            FieldSettings = new CSVImportExportFieldSettings();
            FileSettings = new CSVImportExportFileSettings();
            FileSettingsForExport = new CSVImportExportFileSettings();
            FieldSettingsForExport = new CSVImportExportFieldSettings();
            StructureSettingsForExport = new CSVImportExportStructureSettings();
        }
        #endregion ctor

        #region properties

        public string Description { get; set; }
        /// <summary>
        /// When true, the export sections take part in Equals and GetHashCode; when false, they are
        /// ignored by both.
        /// </summary>
        public bool DifferentSettingsForExport { get; set; }
        public DefaultSettingsScope Scope { get; set; }
        public CSVImportExportStructureSettings StructureSettings { get; set; }
        public CSVImportExportStructureSettings StructureSettingsForExport { get; set; }
        public CSVImportExportFieldSettings FieldSettings { get; set; }
        public CSVImportExportFieldSettings FieldSettingsForExport { get; set; }
        public CSVImportExportFileSettings FileSettings { get; set; }
        public CSVImportExportFileSettings FileSettingsForExport { get; set; }
        #endregion properties

        #region methods

        #region ICloneable
        public object Clone()
        {
            var result = new CSVImportExportSettings();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Before copying, any null import section on this instance is replaced with a default, so
        /// the source itself is changed. Each section is then cloned, so the target shares no
        /// section objects with the source.
        /// </summary>
        public void WriteDataTo(CSVImportExportSettings other)
        {
            if (StructureSettings == null)
            {
                StructureSettings = new CSVImportExportStructureSettings();
            }
            if (FieldSettings == null)
            {
                FieldSettings = new CSVImportExportFieldSettings();
            }
            if (FileSettings == null)
            {
                FileSettings = new CSVImportExportFileSettings();
            }

            other.Scope = Scope;
            other.DifferentSettingsForExport = DifferentSettingsForExport;
            other.Description = Description;
            other.FieldSettingsForExport = FieldSettingsForExport.Clone() as CSVImportExportFieldSettings;
            other.FileSettingsForExport = FileSettingsForExport.Clone() as CSVImportExportFileSettings;
            // When the export structure is null, the target keeps the one it had, which is a fresh
            // default when called from Clone.
            if (StructureSettingsForExport != null)
            {
                other.StructureSettingsForExport = StructureSettingsForExport.Clone() as CSVImportExportStructureSettings;
            }
            other.StructureSettings = StructureSettings.Clone() as CSVImportExportStructureSettings;
            other.FieldSettings = FieldSettings.Clone() as CSVImportExportFieldSettings;
            other.FileSettings = FileSettings.Clone() as CSVImportExportFileSettings;
        }
        #endregion ICloneable

        /// <summary>
        /// Returns the same bool as Equals; it reports equality, not an ordering.
        /// </summary>
        public bool CompareTo(CSVImportExportSettings other)
        {
            return Equals(other);
        }

        #region IEquatable
        public bool Equals(CSVImportExportSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The export flags must match first, because they decide whether the export sections
            // are compared at all.
            if (DifferentSettingsForExport != other.DifferentSettingsForExport)
            {
                return false;
            }
            // Wenn andere Settings für den Export verwendet werden, müssen diese auch in
            // den Vergleich einbezogen werden!
            if (DifferentSettingsForExport)
            {
                // A null export section on this side is compared as a fresh default instance; a
                // null section on the other side makes the result false, since every Equals here
                // returns false for null.
                if (!((other.DifferentSettingsForExport == DifferentSettingsForExport) &&
                    (FileSettingsForExport == null ? new CSVImportExportFileSettings() : FileSettingsForExport).Equals(
                    other.FileSettingsForExport) &&

                     (FieldSettingsForExport == null
                         ? new CSVImportExportFieldSettings()
                         : FieldSettingsForExport).Equals(other.FieldSettingsForExport)
                     && (StructureSettingsForExport == null
                         ? new CSVImportExportStructureSettings()
                         : StructureSettingsForExport).Equals(other.StructureSettingsForExport)
                    ))
                    return false;
            }
            // The import sections are always compared under the same null rule, together with the
            // ordinal Description and Scope.
            if (!((StructureSettings == null ? new CSVImportExportStructureSettings() : StructureSettings).Equals(other.StructureSettings) &&
                (FieldSettings == null ? new CSVImportExportFieldSettings() : FieldSettings).Equals(other.FieldSettings) &&
                (FileSettings == null ? new CSVImportExportFileSettings() : FileSettings).Equals(other.FileSettings) &&
                  String.Equals(Description, other.Description, StringComparison.Ordinal) &&
                Scope.Equals(other.Scope)))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportSettings);
        }
        #endregion IEquatable

        /// <summary>
        /// Builds the import part of the hash first; the export part is added only when the flag is
        /// set, matching Equals, so profiles that differ only in ignored export sections hash the
        /// same.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 37;
            hashCode += (Description ?? String.Empty).GetHashCode() * 397 +
                    (StructureSettings == null ? new CSVImportExportStructureSettings() : StructureSettings).GetHashCode() * 397 +
                    (FieldSettings == null ? new CSVImportExportFieldSettings() : FieldSettings).GetHashCode() * 397 +
                    (FileSettings == null ? new CSVImportExportFileSettings() : FileSettings).GetHashCode() * 397 +
                    DifferentSettingsForExport.GetHashCode() * 397;

            var exportSettings = (StructureSettingsForExport == null ? new CSVImportExportStructureSettings() : StructureSettingsForExport).GetHashCode() * 397 +
                                 (FileSettingsForExport == null ? new CSVImportExportFileSettings() : FileSettingsForExport).GetHashCode() * 397 +
                                 (FieldSettingsForExport == null ? new CSVImportExportFieldSettings() : FieldSettingsForExport).GetHashCode() * 397;

            if (DifferentSettingsForExport)
            {
                hashCode += exportSettings;
            }
            return hashCode;
        }
        #endregion methods

        /// <summary>
        /// Returns null when Description has not been set.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
    #endregion CSVImportExportSettings

    #region CSVImportExportFileInfo

    /// <summary>
    /// Pairs a Name with a Position; CSVImportExportFileInfoContainer keys its entries by either
    /// one.
    /// </summary>
    [Serializable]
    public class CSVImportExportFileInfo :
        IEquatable<CSVImportExportFileInfo>,
        ICloneable
    {
        #region properties

        public string Name { get; set; }
        public int Position { get; set; }
        #endregion properties

        #region IEquatable

        public bool Equals(CSVImportExportFileInfo other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Equal only when the names match ordinally and the positions are equal.
            return string.Equals(Name, other.Name, StringComparison.Ordinal) && Position == other.Position;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportFileInfo);
        }

        public override int GetHashCode()
        {
            // An int hashes to itself, so Position 2 contributes 2 * 397 = 794 to the sum.
            return 37 + ((Name ?? string.Empty).GetHashCode() * 397 + Position.GetHashCode() * 397);
        }
        #endregion IEquatable

        #region ICloneable

        public object Clone()
        {
            var result = new CSVImportExportFileInfo();
            WriteDataTo(result);
            return result;
        }

        public void WriteDataTo(CSVImportExportFileInfo other)
        {
            if (other == null)
                return;
            other.Name = Name;
            other.Position = Position;
        }

        #endregion ICloneable
    }
    #endregion CSVImporExportInformationSettings

    #region CSVImportExportStructureSettings

    /// <summary>
    /// Describes the text layout of a CSV file: separators, quoting, encoding, header options and
    /// number and date formats.
    /// </summary>
    [Serializable]
    public class CSVImportExportStructureSettings :
        IEquatable<CSVImportExportStructureSettings>,
        ICloneable
    {
        #region ctor

        /// <summary>
        /// The defaults are a semicolon field separator, a comma decimal separator, a double-quote
        /// text character, no header or trailing separator and no forced quoting; ThousandSeparator
        /// stays null.
        /// </summary>
        public CSVImportExportStructureSettings()
        {
            FieldSeparator = ';';
            // Uses the default encoding of the running platform.
            CharEncoding = Encoding.Default;
            DateFormat = "TTMMJJJJ";
            DecimalSeparator = ',';
            HasFieldHeader = false;
            EndsWithSeparator = false;
            TextFieldChar = '"';
            MustQuote = false;
        }
        #endregion ctor

        #region properties

        public char FieldSeparator { get; set; }
        public bool EndsWithSeparator { get; set; }
        public bool MustQuote { get; set; }
        /// <summary>
        /// A null value means no such character is set; lifted == treats null as equal to null and
        /// unequal to any character.
        /// </summary>
        public char? TextFieldChar { get; set; }
        public Encoding CharEncoding { get; set; }
        public bool HasTorderelImportHeader { get; set; }
        public bool HasFieldHeader { get; set; }
        public string DateFormat { get; set; }
        public char? ThousandSeparator { get; set; }
        public char? DecimalSeparator { get; set; }
        public CSVImportExportLeadingSignPosition LeadingSign { get; set; }

        #endregion properties

        #region methods

        #region IEquatable
        /// <summary>
        /// Compares the listed layout members and returns true only when all of them match.
        /// CharEncoding.Equals is called on this instance's encoding, so that encoding must not be
        /// null.
        /// </summary>
        public bool Equals(CSVImportExportStructureSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (FieldSeparator == other.FieldSeparator &&
                EndsWithSeparator == other.EndsWithSeparator &&
                TextFieldChar == other.TextFieldChar && CharEncoding.Equals(other.CharEncoding)
                && HasTorderelImportHeader == other.HasTorderelImportHeader && HasFieldHeader == other.HasFieldHeader
                && string.Equals(DateFormat, other.DateFormat, StringComparison.Ordinal)
                && ThousandSeparator == other.ThousandSeparator
                && DecimalSeparator == other.DecimalSeparator
                && LeadingSign == other.LeadingSign)
                return true;
            return false;

        }
        public override bool Equals(object obj)
        {
            return Equals(obj as CSVImportExportStructureSettings);
        }

        /// <summary>
        /// Nullable characters contribute 0 when null; the other members add their hash times 397
        /// onto 37.
        /// </summary>
        public override int GetHashCode()
        {
            return 37 +
                    (FieldSeparator.GetHashCode() * 397 +
                     EndsWithSeparator.GetHashCode() * 397 +
                     (TextFieldChar.HasValue ? TextFieldChar.GetHashCode() : 0) * 397 +
                     CharEncoding.GetHashCode() * 397 +
                     HasTorderelImportHeader.GetHashCode() * 397 +
                     HasFieldHeader.GetHashCode() * 397 +
                     (DateFormat ?? string.Empty).GetHashCode() * 397 +

                     (ThousandSeparator.HasValue ? TextFieldChar.GetHashCode() : 0) * 397 +
                     (DecimalSeparator.HasValue ? DecimalSeparator.GetHashCode() : 0) * 397 +
                     LeadingSign.GetHashCode() * 397);
        }
        #endregion IEquatable

        #region ICloneable
        public object Clone()
        {
            var result = new CSVImportExportStructureSettings();
            WriteDataTo(result);
            return result;
        }

        /// <summary>
        /// Copies every layout property onto the target; a null target is ignored without error.
        /// </summary>
        public void WriteDataTo(CSVImportExportStructureSettings other)
        {
            if (other == null)
                return;
            other.FieldSeparator = FieldSeparator;
            other.EndsWithSeparator = EndsWithSeparator;
            other.MustQuote = MustQuote;
            other.TextFieldChar = TextFieldChar;
            other.CharEncoding = CharEncoding;
            other.HasTorderelImportHeader = HasTorderelImportHeader;
            other.HasFieldHeader = HasFieldHeader;
            other.DateFormat = DateFormat;
            other.ThousandSeparator = ThousandSeparator;
            other.DecimalSeparator = DecimalSeparator;
            other.LeadingSign = LeadingSign;
        }
        #endregion ICloneable
        #endregion methods
    }
    #endregion CSVImportExportStructureSettings
}
