/*
 * Holds one configuration profile: its name, its source, destination and backup paths, its active
 * field ids, its export options and an ExportConfiguration. WriteDataTo copies these onto another
 * instance, giving it its own copy of the id list and a clone of ExportConfiguration. Clone uses
 * WriteDataTo to build an independent duplicate. CompareToComparisonResult checks the settings one
 * by one and records in a ProfileComparisonResult whether they match and whether the field id
 * lists differ; CompareTo returns just its Equal flag.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities;
using valreza.Import;

namespace valreza.SplitThis.Configuration
{
	[Serializable()]
    public class SplitThisProfile : EntityBase,ICloneable
    {
        private string name;

        /// <summary>
        /// Returns a fixed placeholder text when the name is null or empty, so the display string
        /// is never blank.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(name))
            {
                return "Kein Profilname definiert";
            }
            return name;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

       


        /// <summary>
        /// Starts as an empty list, but the setter accepts null, and both WriteDataTo and the
        /// comparer handle that case.
        /// </summary>
        private List<int> activeFieldIds = new List<int>();

        public List<int> ActiveFieldIds
        {
            get { return activeFieldIds; }
            set { activeFieldIds = value; }
        }

        private DateTime _lastChangeOn;

        public DateTime LastChangeOn
        {
            get { return _lastChangeOn; }
            set { _lastChangeOn = value; }
        }
        /// <summary>
        /// The path fields default to empty strings. They are compared by ordinal value, so null
        /// and empty count as different.
        /// </summary>
        private string _sourcePath = string.Empty;

        public string SourcePath
        {
            get { return _sourcePath; }
            set { _sourcePath = value; }
        }
        private string _destinationPath = string.Empty;

        public string DestinationPath
        {
            get { return _destinationPath; }
            set { _destinationPath = value; }
        }
        private string _backupPath = string.Empty;

        public string BackupPath
        {
            get { return _backupPath; }
            set { _backupPath = value; }
        }

        private bool _createExportFile = false;

        public bool CreateExportFile
        {
            get { return _createExportFile; }
            set { _createExportFile = value; }
        }

        public bool ShowAllPages { get; set; }

        public ExportConfiguration ExportConfiguration { get; set; }
        
        
        /// <summary>
        /// Throws ArgumentNullException on a null target, where SplitThisFieldSetting.WriteDataTo
        /// returns silently. Name and the id list are written through their backing fields.
        /// </summary>
        public void WriteDataTo(SplitThisProfile target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            target.CreateExportFile = CreateExportFile;
            target.activeFieldIds = cloneList(activeFieldIds);
            target.BackupPath = BackupPath;
            target.DestinationPath = this.DestinationPath;
            target.SourcePath = SourcePath;
            target.Id = Id;
            target.name = name;
            target.PreExportCustomValidationTypeName = PreExportCustomValidationTypeName;
            target.AllowEmptyExport = AllowEmptyExport;
            target.DeleteNonExportedFilesFormFolder = DeleteNonExportedFilesFormFolder;
            target.ShowAllPages = ShowAllPages;
            target.Comment = Comment;
            target.LastChangeOn = LastChangeOn;
            // When this profile has no ExportConfiguration, the target keeps whatever
            // configuration it already had, so copying onto an existing profile does not clear it.
            if (ExportConfiguration != null)
            {
                target.ExportConfiguration = (ExportConfiguration)ExportConfiguration.Clone();
            }

        }

        /// <summary>
        /// Element-by-element copy, so the target's list can change without touching this one; null
        /// stays null.
        /// </summary>
        private List<int> cloneList(List<int> list)
        {
            if (list == null)
                return null;
            List<int> newList = new List<int>();
            foreach (int i in list)
            {
                newList.Add(i);
            }
            return newList;
        }


        /// <summary>
        /// Fills a new profile through WriteDataTo: scalar settings are copied as values, the id
        /// list as a separate list, and ExportConfiguration through its own Clone.
        /// </summary>
        public object Clone()
        {
            SplitThisProfile newProfile = new SplitThisProfile();
            this.WriteDataTo(newProfile);
            return newProfile;
        }

        /// <summary>
        /// Runs every check without returning early, so all differences are noticed and
        /// LinkedFieldsDiffers is set whenever the id lists differ. Only Equal and
        /// LinkedFieldsDiffers are changed here; Id, Comment, ShowAllPages and LastChangeOn take no
        /// part in the result.
        /// </summary>
        public ProfileComparisonResult CompareToComparisonResult(SplitThisProfile profile)
        {
            ProfileComparisonResult ret = new ProfileComparisonResult();
            ret.Equal = true;
            // A null profile yields Equal false and leaves LinkedFieldsDiffers false.
            if (profile == null)
            {
                ret.Equal = false;
                return ret;
            }

            if (profile.CreateExportFile != CreateExportFile)
            {
                ret.Equal = false;
            }
            // XOR is true when exactly one list is null, for example when this list is empty and
            // the other is null.
            if ((activeFieldIds == null) ^ (profile.activeFieldIds == null))
            {
                ret.Equal = false;
                ret.LinkedFieldsDiffers = true;
            }
            if (activeFieldIds != null && profile.activeFieldIds != null)
            {


                // The lists must match in count and in order: [3, 5] against [5, 3] has equal
                // counts but fails at index 0, so both flags are set.
                if (activeFieldIds.Count != profile.ActiveFieldIds.Count)
                {
                    ret.Equal = false;
                    ret.LinkedFieldsDiffers = true;
                }
                else
                {
                    // idx walks the other list in step with the foreach; because the counts are
                    // equal here, it stays in range.
                    int idx = 0;
                    foreach (int i in activeFieldIds)
                    {
                        if (i != profile.activeFieldIds[idx])
                        {
                            ret.Equal = false;
                            ret.LinkedFieldsDiffers = true;
                        }
                        idx++;
                    }
                }
            }
            
            if (name != profile.name)
            {
                ret.Equal = false;
            }
            // These two checks flag a configuration present on one side only; the content
            // comparison follows further down.
            if (ExportConfiguration != null && profile.ExportConfiguration == null)
            {
                ret.Equal = false;
            }
            if (ExportConfiguration == null && profile.ExportConfiguration != null)
            {
                ret.Equal = false;
            }
            if (this._backupPath != profile._backupPath)
            {
                ret.Equal = false;
            }
            if (this._destinationPath != profile._destinationPath)
            {
                ret.Equal = false;
            }
            if (this._sourcePath != profile._sourcePath)
            {
                ret.Equal = false;
            }
            // Comparing the contents is left to ExportConfiguration.CompareTo whenever this side
            // has a configuration.
            if (ExportConfiguration != null)
            {
                if (!ExportConfiguration.CompareTo(profile.ExportConfiguration))
                {
                    ret.Equal = false;
                }
            }
            
            if (_allowEmptyExport != profile._allowEmptyExport)
            {
                ret.Equal = false;
            }
            if (DeleteNonExportedFilesFormFolder != profile.DeleteNonExportedFilesFormFolder)
            {
                ret.Equal = false;
            }
            if (this.PreExportCustomValidationTypeName != profile.PreExportCustomValidationTypeName)
            {
                ret.Equal = false;
            }
            
            return ret;
        }

        /// <summary>
        /// Compares two string lists in order and only ever clears ret.Equal, never sets it. A null
        /// list against an empty one passes, because neither early check fires and the count check
        /// needs both lists non-null. A non-empty list against null clears Equal, and so do
        /// differing counts or the first differing position.
        /// </summary>
        private static void IsListOfStringEqual(List<string> l1, List<string> l2, ProfileComparisonResult ret)
        {
            if (l1 != null && l1.Count > 0)
            {
                if (l2 == null)
                {
                    ret.Equal = false;
                    return;
                }
            }
            if (l2 != null && l2.Count > 0)
            {
                if (l1 == null)
                {
                    ret.Equal = false;
                    return;
                }
            }
            if (l1 != null && l2 != null)
            {
                if (l1.Count != l2.Count)
                {
                    ret.Equal = false;
                }
                else
                {
                    int i = 0;
                    foreach (string s in l1)
                    {
                        if (l2[i] != s)
                        {
                            ret.Equal = false;
                            return;
                        }
                        i++;
                    }
                }
            }
        }
        

        /// <summary>
        /// Convenience form that returns only the overall Equal verdict.
        /// </summary>
        public bool CompareTo(SplitThisProfile profile)
        {
            ProfileComparisonResult ret = CompareToComparisonResult(profile);
            return ret.Equal;
            
        }

        public string Comment { get; set; }

        private bool _allowEmptyExport = false;

        public bool AllowEmptyExport
        {
            get { return _allowEmptyExport; }
            set { _allowEmptyExport = value; }
        }

        /// <summary>
        /// Option to delete non-exported files form the source folder
        /// </summary>
        public bool DeleteNonExportedFilesFormFolder { get; set; }

        public string PreExportCustomValidationTypeName { get; set; }
    }
}
