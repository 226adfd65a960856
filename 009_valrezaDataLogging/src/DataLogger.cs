/*
 * Keeps a logging database of batches, scripts, fields, field results and test sets, and hands out
 * rows through get-or-create helpers. Each helper reuses a stored row first, then a pending
 * insert, and only then queues a new one. All helpers share one LoggingDataContext, so a later
 * helper sees objects queued by an earlier one through GetChangeSet; for example,
 * GetNewOrExistingBatchdetail first resolves its Batch through GetNewOrExistingBatch. Apart from
 * the constructor's seeding, nothing here calls SubmitChanges. Callers persist through Db, or roll
 * back pending work with UndoChanges.
 */
namespace valreza.Data.Logging {
    using System;
    using System.Linq;
    using System.Drawing;
    using valreza.Data;
    using System.Diagnostics;
    using valreza.Data.Logging.Properties;
    using System.Collections.Generic;
    using valreza.AF.Presentation;
    using System.Data;
    using System.Data.Linq;
    using System.Windows.Forms;
    using valreza.AF.Presentation.Forms;
    using valreza.AF.Common;

    /// <summary>
    /// Every public method works on the one context held in db, so objects handed out by different
    /// calls are tracked together until the caller submits or undoes them.
    /// </summary>
    public class DataLogger {
        /// <summary>
        /// The single unit of work for all helpers; it can be read or replaced through Db.
        /// </summary>
        private LoggingDataContext db;

        /// <summary>
        /// Finds the Ignoringfield for the batch, script and field id triple, first among stored
        /// rows and then among pending inserts; returns null when neither has it.
        /// </summary>
        public Ignoringfield GetExistingIgnoringField(Field field, Script script, Batch batch) {
            var existingBatchdetail = db.Ignoringfield.FirstOrDefault(c =>
                c.BatchId == batch.BatchId && 
                c.ScriptId == script.ScriptId && 
                c.FieldId == field.FieldId);

            if(existingBatchdetail != null) {
                return existingBatchdetail;
            }

            // LINQ to SQL queries run against the database and do not see objects queued with
            // InsertOnSubmit, so the pending inserts are scanned by hand; without this, two calls
            // before SubmitChanges would queue two rows for the same key.
            ChangeSet changes = db.GetChangeSet();
            foreach(Object o in changes.Inserts) {
                // The as cast yields null for pending objects of any other entity type, which the
                // null check then skips.
                existingBatchdetail = o as Ignoringfield;

                if(existingBatchdetail != null) {
                    if(existingBatchdetail.BatchId == batch.BatchId &&
                        existingBatchdetail.FieldId == field.FieldId && 
                        existingBatchdetail.ScriptId == script.ScriptId) {

                        return existingBatchdetail;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the matching Ignoringfield or queues a new one carrying the three ids; the new
        /// row lives only in the change set until SubmitChanges.
        /// </summary>
        public Ignoringfield GetNewOrExistingIgnoringField(Field field, Script script, Batch batch) {
            Ignoringfield result = GetExistingIgnoringField(field, script, batch);

            if(result != null)
                return result;

            result = new Ignoringfield();
            result.FieldId = field.FieldId;
            result.BatchId = batch.BatchId;
            result.ScriptId = script.ScriptId;

            db.Ignoringfield.InsertOnSubmit(result);
            return result;
        }

        /// <summary>
        /// Looks a Field up by exact Fieldname in stored rows, then in pending inserts; null when
        /// absent.
        /// </summary>
        public Field GetExistingField(string fieldName) {
            var existingField = db.Field.FirstOrDefault(c=> c.Fieldname == fieldName);

            if (existingField != null) {
                return existingField;
            }

            // Covers fields queued earlier in the same unit of work, which the query above cannot
            // return.
            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                existingField = o as Field;

                if (existingField != null) {
                    if (existingField.Fieldname == fieldName) {
                        return existingField;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each field name resolves to one Field object per unit of work: repeated calls with the
        /// same name return the first queued instance instead of queuing another.
        /// </summary>
        public Field GetNewOrExistingField(string fieldName) {
            Field result = GetExistingField(fieldName);
            if (result != null)
                return result;

            result = new Field();
            result.Fieldname = fieldName;

            db.Field.InsertOnSubmit(result);
            return result;
        }

        /// <summary>
        /// Opens the logging database, or creates and seeds it, without seeding any fields.
        /// </summary>
        public DataLogger(string loggingDbFile)
            : this(loggingDbFile, null) {

        }

        /// <summary>
        /// Checks for the database with a throwaway context and creates nothing.
        /// </summary>
        public static bool DatabaseExists(string loggingDbFile) {
            LoggingDataContext dbTempLogger = new LoggingDataContext(loggingDbFile);
            return dbTempLogger.DatabaseExists();
        }

        /// <summary>
        /// Builds the context on the given file and, only when the database is missing, creates it
        /// and seeds it in one SubmitChanges: an empty-path FileDirectory, the three
        /// BatchdetailTypes names, a default Testset flagged isDefault, and any fields passed in.
        /// On an existing database the fields argument is ignored.
        /// </summary>
        public DataLogger(string loggingDbFile, List<Field> fields) {
            string connectionString = "Data Source="+ loggingDbFile+ "; Password='<password>'";
            Debug.WriteLine("DataLogger: Connection string is {0}", connectionString);


            this.db = new LoggingDataContext(loggingDbFile);
            Debug.WriteLine("DataLogger: Used connection string is {0}", db.Connection.ConnectionString);
      
            if (!db.DatabaseExists()) {
                db.CreateDatabase();

                var newDirection = new FileDirectory();
                newDirection.Path = ""; // leerer Pfad => Direction of all files without directory(back compatible to fileNames without dir)

                db.FileDirectory.InsertOnSubmit(newDirection);

                var scriptTypeRecognition = new BatchdetailTypes();
                scriptTypeRecognition.Name = "Recognition";

                db.BatchdetailTypes.InsertOnSubmit(scriptTypeRecognition);

                var scriptTypeCompletion = new BatchdetailTypes();
                scriptTypeCompletion.Name = "Completion";

                db.BatchdetailTypes.InsertOnSubmit(scriptTypeCompletion);

                var scriptTypeTestset = new BatchdetailTypes();
                scriptTypeTestset.Name = "Testset";

                db.BatchdetailTypes.InsertOnSubmit(scriptTypeTestset);

                // The default test set gets no explicit TestsetId, unlike sets queued by
                // GetNewOrExistingTestset.
                var defaultTestset = new Testset();
                defaultTestset.Name = "Default Testset";
                defaultTestset.isDefault = true;
                db.Testset.InsertOnSubmit(defaultTestset);

                // A null list seeds no fields.
                if (fields != null) {
                    foreach (var field in fields) {
                        db.Field.InsertOnSubmit(field);
                    }
                }

                // The only SubmitChanges in this class; everything queued elsewhere stays pending
                // for the caller.
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Resolves the Batch for filePath first. It then looks for the Batchdetail with that
        /// Batch, type, history id and test set id, among stored rows and then pending inserts, and
        /// queues a new one if none matches. The pending scan compares Batch by reference, which
        /// matches because GetNewOrExistingBatch returns the same instance for the same name within
        /// one context.
        /// </summary>
        public Batchdetail GetNewOrExistingBatchdetail(string filePath, BatchType batchdetailType, int testSetId, int historyId) {
            Data.Logging.Batch fileReference = GetNewOrExistingBatch(filePath);

            string filename = System.IO.Path.GetFileName(filePath);

            Batchdetail scriptResults = db.Batchdetail
                .FirstOrDefault(c=> c.Batch == fileReference 
                    && c.BatchdetailType == (int) batchdetailType
                    && c.HistoryId == historyId
                    && c.TestsetId == testSetId);

            if (scriptResults != null) {
                return scriptResults;
            }

            // Same pending-insert scan as the other lookups, with all four criteria required.
            ChangeSet changes = db.GetChangeSet();
            foreach(Object o in changes.Inserts) {
                scriptResults = o as Batchdetail;

                if(scriptResults != null) {
                    if( scriptResults.TestsetId==testSetId && scriptResults.HistoryId == historyId && scriptResults.Batch==fileReference && scriptResults.BatchdetailType==(int) batchdetailType) {
                        return scriptResults;
                    }
                }
            }

            scriptResults = new Batchdetail();

            scriptResults.Batch = fileReference;
            // The detail type is stored as the enum's integer value, the same form the lookups
            // compare against.
            scriptResults.BatchdetailType = (int) batchdetailType;
            scriptResults.TestsetId = testSetId;
            scriptResults.HistoryId = historyId;

            db.Batchdetail.InsertOnSubmit(scriptResults);

            return scriptResults;
        }

        /// <summary>
        /// Merges a detached Batchdetail into this context. It returns null and changes nothing
        /// when the detail has no Batch or no Fieldresult collection. Otherwise it resolves Batch
        /// and Batchdetail by the name from ExtractFilename and copies each field result onto the
        /// matching tracked Fieldresult. BatchdetailType, TestsetId and HistoryId must have values,
        /// because reading .Value on an empty nullable throws.
        /// </summary>
        public Batchdetail InsertNewOrOverwriteBatchdetail(Batchdetail collection) {
            if (collection.Batch == null || collection.Fieldresult == null) {
                return null;
            }

            string filename = collection.Batch.ExtractFilename();

            // fileRef and the Batch resolved inside GetNewOrExistingBatchdetail come from the same
            // name, so both are the same tracked object.
            Batch fileRef = GetNewOrExistingBatch(filename);

            Batchdetail originBatchdetail = GetNewOrExistingBatchdetail(
                filename,
                (BatchType)collection.BatchdetailType.Value,
                collection.TestsetId.Value,
                collection.HistoryId.Value);

            // The returned object is the tracked detail, not the one passed in; the incoming
            // results only supply values.
            foreach (Fieldresult res in collection.Fieldresult) {
                Field field = null;

                // Each result's field is re-resolved by name, so this context's Field is used
                // rather than the incoming object.
                field = GetNewOrExistingField(res.Field.Fieldname); 

                Fieldresult currentFieldresult = GetNewOrExistingFieldresult(originBatchdetail, field, res);
                // Points the filled result at this context's Batch.
                currentFieldresult.Batch = fileRef;
            }

            return originBatchdetail;

        }
        /// <summary>
        /// Fills a single-value result. It always uses array index 0 and an empty Arrayname,
        /// overwriting any earlier values in those columns, and copies Batchname from the detail's
        /// Batch.
        /// </summary>
        public Fieldresult GetNewOrExistingFieldresult2(Batchdetail detail, Field field, String fieldValue) {
            int arrayIndex = 0;
            Fieldresult result = GetNewOrExistingFieldresult(detail, field, arrayIndex);

            result.Arrayindex = 0;
            result.Arrayname = "";
            result.Fieldname = field.Fieldname;
            result.Fieldvalue = fieldValue;
            result.Batchname = detail.Batch.Batchname;
            return result;

        }
        /// <summary>
        /// Copies every value column from fillWith onto the tracked result found or queued for this
        /// detail, field and index. A missing Arrayindex is looked up as 0, yet the copied
        /// Arrayindex stays null: for a multi-field, fillWith.Arrayindex null finds or creates the
        /// index-0 result and then writes null into it.
        /// </summary>
        public Fieldresult GetNewOrExistingFieldresult(Batchdetail detail, Field field, Fieldresult fillWith) {
            int arrayIndex = 0;

            if (fillWith.Arrayindex.HasValue) {
                arrayIndex = fillWith.Arrayindex.Value;
            }

            Fieldresult result = GetNewOrExistingFieldresult(detail, field, arrayIndex);

            result.Arrayindex = fillWith.Arrayindex;
            result.Arrayname = fillWith.Arrayname;
            result.Fieldname = fillWith.Fieldname;
            result.Fieldvalue = fillWith.Fieldvalue;
            result.Identifier = fillWith.Identifier;
            result.Multifield = fillWith.Multifield;
            result.Page = fillWith.Page;
            result.Region = fillWith.Region;
            result.Batchname = detail.Batch.Batchname;
            return result;
        }
        
        /// <summary>
        /// For a Field whose MultiField is false there is at most one result per detail and
        /// arrayIndex is ignored; for a multi-field the index is part of the key. SingleOrDefault
        /// throws when more than one stored row matches.
        /// </summary>
        public Fieldresult GetExistingFieldresult(Batchdetail detail, Field field, int arrayIndex) {
            Fieldresult existingFieldresult = null;

            if (field.MultiField == false) {
                existingFieldresult = db.Fieldresult.SingleOrDefault(c => c.Field == field && c.Batchdetail == detail);
            } else {
                existingFieldresult = db.Fieldresult.SingleOrDefault(c => c.Field == field && c.Batchdetail == detail && c.Arrayindex == arrayIndex);
            }

            if (existingFieldresult != null) {
                return existingFieldresult;
            }

            // Pending results are matched with the same single-field or multi-field rule as the
            // query above.
            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                existingFieldresult = o as Fieldresult;

                if (existingFieldresult != null) {
                    if (field.MultiField == false) {
                        if (existingFieldresult.Batchdetail == detail && existingFieldresult.Field == field) {
                            return existingFieldresult;
                        }
                    } else {
                        if (existingFieldresult.Batchdetail == detail && existingFieldresult.Field == field && existingFieldresult.Arrayindex == arrayIndex) {
                            return existingFieldresult;
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Queues a new result when none matches. The field is first re-resolved by name so the
        /// result points at this context's Field instance, and Batch is taken from the detail.
        /// </summary>
        public Fieldresult GetNewOrExistingFieldresult(Batchdetail detail, Field field, int arrayIndex) {
            Fieldresult result = GetExistingFieldresult(detail, field, arrayIndex);
            if(result != null)
                return result;

            // Replaces the incoming Field with the tracked one of the same name, queuing it if it
            // is new.
            field = GetNewOrExistingField(field.Fieldname);

            result = new Fieldresult();
            result.Field = field;
            result.Batchdetail = detail;
            result.Batch = detail.Batch;

            result.Arrayindex = arrayIndex;
            result.Fieldname = field.Fieldname;

            db.Fieldresult.InsertOnSubmit(result);
            return result;
        }

        /// <summary>
        /// Finds or queues the Batch for a file path. The directory is resolved before the batch
        /// lookup, so a new FileDirectory is queued even when a stored batch is then found. The
        /// batch itself is matched by the name from GetDetailedBatchname.
        /// </summary>
        public Batch GetNewOrExistingBatch(string filePath) {
            // For a bare name such as scan.tif, GetDirectoryName yields an empty string, which
            // matches the empty-path directory seeded on creation.
            FileDirectory dir = GetNewOrExistingFileDirectory(System.IO.Path.GetDirectoryName(filePath));

            string fileName = System.IO.Path.GetFileName(filePath);
            string newBatchName = filePath.GetDetailedBatchname();

            Batch batch = null;

            // Stored batches are matched by name only, not by directory.
            batch = db.Batch.FirstOrDefault(c => c.Batchname == newBatchName);

            if (batch != null) {
                // A stored batch found under another directory is moved to the current one, which
                // becomes a pending update.
                if(dir != batch.FileDirectory) {
                    batch.FileDirectory = dir;
                }

                return batch;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                batch = o as Batch;

                if (batch != null) {
                    // Pending batches compare DirectoryId values rather than the directory
                    // objects.
                    if (batch.DirectoryId == dir.DirectoryId
                        && batch.Batchname == newBatchName) {
                        return batch;
                    }
                }
            }

            batch = new Batch();
            batch.Batchname = newBatchName;
            batch.FileDirectory = dir;

            db.Batch.InsertOnSubmit(batch);

            return batch;
        }

        /// <summary>
        /// Script identity is the pair of directory and file name, so the same script name in two
        /// directories gives two Script rows.
        /// </summary>
        public Script GetNewOrExistingScript(string filePath) {
            FileDirectory dir = GetNewOrExistingFileDirectory(System.IO.Path.GetDirectoryName(filePath));

            string scriptName = System.IO.Path.GetFileName(filePath);

            Script newScript = null;

            // Stored scripts only; pending ones are checked below.
            newScript = db.Script.FirstOrDefault(c => c.FileDirectory == dir && c.Scriptname == scriptName);


            if (newScript != null) {
                return newScript;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach(Object o in changes.Inserts) {
                newScript = o as Script;

                if(newScript != null) {
                    if(newScript.FileDirectory == dir && newScript.Scriptname == scriptName) {
                        return newScript;
                    }
                }
            }


            // did not found database entry, create a new one
            newScript = new Script();

            newScript.Scriptname = System.IO.Path.GetFileName(filePath);
            newScript.FileDirectory = dir;

            // Db returns the same context as db, so this queues into the shared unit of work.
            Db.Script.InsertOnSubmit(newScript);

            return newScript;
        }

        /// <summary>
        /// Searches stored rows only, so a directory queued but not yet submitted is not found.
        /// </summary>
        public FileDirectory GetExistingFileDirectory(string path) {
            return db.FileDirectory.FirstOrDefault(c=> c.Path == path);
        }

        /// <summary>
        /// Matches by file name alone across all directories and only among stored rows; when one
        /// name exists in several directories, FirstOrDefault returns one of them without a defined
        /// order.
        /// </summary>
        public Script GetScript(string filePath) {
            string scripFilename = System.IO.Path.GetFileName(filePath);
            return Db.Script.FirstOrDefault(c => c.Scriptname == scripFilename);
        }

        /// <summary>
        /// Paths are compared exactly as given, so the same folder spelled differently, for
        /// instance with a trailing separator, yields separate rows.
        /// </summary>
        public FileDirectory GetNewOrExistingFileDirectory(string path) {
            var existingDirection = db.FileDirectory.FirstOrDefault(c => c.Path == path);

            if (existingDirection != null) {
                return existingDirection;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                existingDirection = o as FileDirectory;

                if (existingDirection != null) {
                    if (existingDirection.Path == path) {
                        return existingDirection;
                    }
                }
            }

            existingDirection = new FileDirectory();
            existingDirection.Path = path;
            db.FileDirectory.InsertOnSubmit(existingDirection);

            return existingDirection;
        }

        /// <summary>
        /// Links a field to a script, creating the Field by name if needed. A null script throws
        /// ArgumentException before anything is queued.
        /// </summary>
        public Scriptfield GetNewOrExistingScriptField(string fieldName, Script script) {
            if(script == null) {
                throw new ArgumentException("script");
            }

            Field field = GetNewOrExistingField(fieldName);
            var newScriptField = db.Scriptfield.FirstOrDefault(c => c.Script == script && c.Field == field);

            if(newScriptField != null) {
                return newScriptField;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach(Object o in changes.Inserts) {
                newScriptField = o as Scriptfield;

                if(newScriptField != null) {
                    if(newScriptField.Script == script && newScriptField.Field == field) {
                        return newScriptField;
                    }
                }
            }

            newScriptField = new Scriptfield();
            newScriptField.Field = field;
            newScriptField.Script = script;
            db.Scriptfield.InsertOnSubmit(newScriptField);

            return newScriptField;
        }

        /// <summary>
        /// Makes the set's batches follow fileNames. It queues deletion of each Testsetbatch whose
        /// ExtractFilename result is not in the list, then ensures each listed file has an entry.
        /// For example, a set holding a and b synced with b and c loses a, keeps b and gains c. If
        /// either argument is null, nothing happens.
        /// </summary>
        public void SyncTestsetWithFiles(Testset testSet, List<string> fileNames) {
            if(testSet != null && fileNames != null) {
                var testsetBatchesToDelete = 
                from v in testSet.Testsetbatch
                where v.TestsetId == testSet.TestsetId 
                    && !fileNames.Contains(v.ExtractFilename())
                select v;



                // The query is deferred and runs when DeleteAllOnSubmit enumerates it, before the
                // loop below adds new entries.
                db.Testsetbatch.DeleteAllOnSubmit(testsetBatchesToDelete);

                foreach (var fileName in fileNames) {
                    GetNewOrExistingTestSetBatch(fileName, testSet);
                }
            }
        }

        /// <summary>
        /// A null set is ignored.
        /// </summary>
        public void AddToTestset(Testset testSet, string fileName) {
            if (testSet != null) {
                GetNewOrExistingTestSetBatch(fileName, testSet);
            }
        }

        /// <summary>
        /// Finds the set by name or queues a new one; a null or empty name does nothing.
        /// </summary>
        public void AddToTestset(string name, string fileName) {
            if (!string.IsNullOrEmpty(name)) {
                Testset testSet = GetNewOrExistingTestset(name);
                GetNewOrExistingTestSetBatch(fileName, testSet);
            }
        }

        /// <summary>
        /// Queues deletion only if a set of that name exists, stored or pending.
        /// </summary>
        public void DeleteTestset(string name)
        {
            var testSet = GetExistingTestset(name);

            if (testSet != null)
            {
                Db.Testset.DeleteOnSubmit(testSet);
            }
        }

        /// <summary>
        /// When a set with this name exists, askOverwrite is true and overwriteAlways is false, the
        /// user is asked whether to reuse it, and answering No returns null. Otherwise the existing
        /// set is returned or a new one is queued.
        /// </summary>
        public Testset CreateTestset(string name, bool overwriteAlways, bool askOverwrite) {
            Testset testSet = GetExistingTestset(name);

            if(testSet != null) {
                if(askOverwrite && !overwriteAlways) { 
                    if(MessageBoxAdapter.Show("Testset already exists! Use it?", "Create Testset", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No) {
                        return null;
                    }
                }
            }
            
            if(testSet == null)
                testSet = GetNewOrExistingTestset(name);

            return testSet;
        }

        /// <summary>
        /// Uses the same prompt rule as the other overload, then syncs the set with fileNames, so
        /// an existing set the user accepts loses entries missing from the list.
        /// </summary>
        public Testset CreateTestset(string name, bool overwriteAlways, bool askOverwrite, List<string> fileNames) {
            Testset testSet = GetExistingTestset(name);

            if(testSet != null) {
                if(askOverwrite && !overwriteAlways) { 
                    if(MessageBoxAdapter.Show("Testset already exists! Overwrite it?", "Overwrite Testset", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No) {
                        return null;
                    }
                }
            }
            
            if(testSet == null)
                testSet = GetNewOrExistingTestset(name);

            SyncTestsetWithFiles(testSet, fileNames);

            return testSet;
        }

        /// <summary>
        /// Returns null when the name is neither stored nor pending.
        /// </summary>
        public Testset GetExistingTestset(string name) {
            var newTestSet = Db.Testset.FirstOrDefault(c => c.Name == name);

            if (newTestSet != null) {
                return newTestSet;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                newTestSet = o as Testset;

                if (newTestSet != null) {
                    if (newTestSet.Name == name) {
                        return newTestSet;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// New sets get their TestsetId from GetNextTestsetId instead of leaving it to the
        /// database.
        /// </summary>
        public Testset GetNewOrExistingTestset(string name) {
            var newTestSet = Db.Testset.FirstOrDefault(c => c.Name == name);

            if (newTestSet != null) {
                return newTestSet;
            }

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                newTestSet = o as Testset;

                if (newTestSet != null) {
                    if (newTestSet.Name == name) {
                        return newTestSet;
                    }
                }
            }

            // did not found database entry, create a new one
            newTestSet = new Testset();

            newTestSet.Name = name;
            newTestSet.TestsetId = GetNextTestsetId();

            Db.Testset.InsertOnSubmit(newTestSet);

            return newTestSet;
        }

        /// <summary>
        /// Returns the lowest id from 0 upward that no stored Testset and no pending one uses. For
        /// example, stored ids 0 and 1 plus a pending set with 2 give 3. Each candidate costs one
        /// database count query.
        /// </summary>
        private int GetNextTestsetId() {
            bool searchValue = false;
            int testSetIdCheck = 0;
            var inserts = new List<int>();

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                if (o.GetType() == typeof(Testset)) {
                    var test = o as Testset;
                    inserts.Add(test.TestsetId);
                }
            }

            while (!searchValue) {
                if (db.Testset.Where(c => c.TestsetId == testSetIdCheck).Count() == 0 && !inserts.Contains(testSetIdCheck)) {
                    return testSetIdCheck;
                }

                testSetIdCheck++;
            }

            return 0;
        }

        /// <summary>
        /// Although it only returns an existing entry, it resolves the Batch with
        /// GetNewOrExistingBatch, so a missing batch and directory get queued anyway. It searches
        /// the set's Testsetbatch collection, then pending inserts, and returns null when neither
        /// matches.
        /// </summary>
        public Testsetbatch GetExistingTestSetBatch(string fileName, Testset testSet) {
            Batch batch = GetNewOrExistingBatch(fileName);
            Testsetbatch testSetBatch = testSet.Testsetbatch.FirstOrDefault(c =>
                    c.Batch == batch
                    && c.Testset == testSet);

            if (testSetBatch != null) {
                return testSetBatch;
            }

            if (batch == null) {
                batch = new Batch();
                batch.FileDirectory = GetNewOrExistingFileDirectory(System.IO.Path.GetDirectoryName(fileName));
            }


            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                testSetBatch = o as Testsetbatch;

                if (testSetBatch != null) {
                    if (testSetBatch.Batch == batch
                        && testSetBatch.Testset == testSet) {

                        return testSetBatch;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup as GetExistingTestSetBatch; when nothing matches, it queues an
        /// active entry that copies Lcid and Page from the batch.
        /// </summary>
        public Testsetbatch GetNewOrExistingTestSetBatch(string fileName, Testset testSet) {
            Batch batch = GetNewOrExistingBatch(fileName);
            // Searches the set's own Testsetbatch collection rather than the table.
            Testsetbatch testSetBatch = testSet.Testsetbatch.FirstOrDefault(c =>
                    c.Batch == batch
                    && c.Testset == testSet);

            if (testSetBatch != null) {
                return testSetBatch;
            }

            if (batch == null) {
                batch = new Batch();
                batch.FileDirectory = GetNewOrExistingFileDirectory(System.IO.Path.GetDirectoryName(fileName));
            }
            

            ChangeSet changes = db.GetChangeSet();
            foreach (Object o in changes.Inserts) {
                testSetBatch = o as Testsetbatch;

                if (testSetBatch != null) {
                    if (testSetBatch.Batch == batch
                        && testSetBatch.Testset == testSet) {

                        return testSetBatch;
                    }
                }
            }

            // did not find testset entry, create a new one
            testSetBatch = new Testsetbatch();

            testSetBatch.Batch = batch;
            testSetBatch.Active = true;
            testSetBatch.Lcid = batch.Lcid;
            testSetBatch.Testset = testSet;
            testSetBatch.Page = batch.Page;

            Db.Testsetbatch.InsertOnSubmit(testSetBatch);
            return testSetBatch;
        }

        /// <summary>
        /// Exposes the shared context so callers can submit, query or swap it; setting it redirects
        /// every later helper call to the new context.
        /// </summary>
        public LoggingDataContext Db {
            get {
                return db;
            }
            set {
                db = value;
            }
        }

        /// <summary>
        /// Rolls back the pending change set without touching the database. Pending inserts of the
        /// listed types are queued for deletion, updated Fields are reloaded, and pending deletes
        /// are queued as inserts again. The script parameter is read only for Scriptfield changes,
        /// where it keeps script.Scriptfield in step, so it must not be null when such changes are
        /// pending.
        /// </summary>
        public void UndoChanges(Script script) {
            ChangeSet changes = db.GetChangeSet();

            

            if(changes ==  null) {
                return;
            }

            // Each pending insert is matched by its exact type, and only the types listed below
            // are handled.
            foreach (var o in changes.Inserts)
            {

                if (o.GetType() == typeof(Field))
                {
                    db.Field.DeleteOnSubmit(o as Field);
                }
                else if (o.GetType() == typeof(Script))
                {
                    db.Script.DeleteOnSubmit(o as Script);
                }
                else if (o.GetType() == typeof(Scriptfield))
                {
                    db.Scriptfield.DeleteOnSubmit(o as Scriptfield);
                    // Also drops the link from the script's collection so the in-memory script
                    // matches.
                    script.Scriptfield.Remove(o as Scriptfield);
                }
                else if (o.GetType() == typeof(FileDirectory))
                {
                    db.FileDirectory.DeleteOnSubmit(o as FileDirectory);
                }
                else if (o.GetType() == typeof(Fieldresult))
                {
                    db.Fieldresult.DeleteOnSubmit(o as Fieldresult);
                }
                else if (o.GetType() == typeof(Batch))
                {
                    db.Batch.DeleteOnSubmit(o as Batch);
                }
                else if (o.GetType() == typeof(Testset))
                {
                    db.Testset.DeleteOnSubmit(o as Testset);
                }
                else if (o.GetType() == typeof(Testsetbatch))
                {
                    db.Testsetbatch.DeleteOnSubmit(o as Testsetbatch);
                }
                else if (o.GetType() == typeof(Batchdetail))
                {
                    db.Batchdetail.DeleteOnSubmit(o as Batchdetail);
                }
                else if (o.GetType() == typeof(Ignoringfield))
                {
                    db.Ignoringfield.DeleteOnSubmit(o as Ignoringfield);
                }
           }

            // Updated Fields are reloaded from the database. For an updated Script, only
            // OpenAtStartup is flipped back, and any other changed columns are left as they are.
            foreach(var o in changes.Updates) {
                if (o.GetType() == typeof(Field))
                {
                    // OverwriteCurrentValues replaces the field's edited values with those stored
                    // in the database.
                    db.Refresh(RefreshMode.OverwriteCurrentValues, o);
                }
                else if(o.GetType() == typeof(Script)) {
                    (o as Script).OpenAtStartup = !(o as Script).OpenAtStartup;
                }

            }

            // Pending deletes are undone by queuing the same objects for insertion again.
            foreach (var o in changes.Deletes)
            {
          
                if (o.GetType() == typeof(Field))
                {
                    db.Field.InsertOnSubmit(o as Field);
                }
                else if (o.GetType() == typeof(Script))
                {
                    db.Script.InsertOnSubmit(o as Script);
                }
                else if (o.GetType() == typeof(Scriptfield))
                {
                    db.Scriptfield.InsertOnSubmit(o as Scriptfield);
                    // Re-adds the link to the script's collection, mirroring the removal above.
                    script.Scriptfield.Add(o as Scriptfield);
                }
                else if (o.GetType() == typeof(FileDirectory))
                {
                    db.FileDirectory.InsertOnSubmit(o as FileDirectory);
                }
                else if (o.GetType() == typeof(Fieldresult))
                {
                    db.Fieldresult.InsertOnSubmit(o as Fieldresult);
                }
                else if (o.GetType() == typeof(Batch))
                {
                    db.Batch.InsertOnSubmit(o as Batch);
                }
                else if (o.GetType() == typeof(Testset))
                {
                    db.Testset.InsertOnSubmit(o as Testset);
                }
                else if (o.GetType() == typeof(Testsetbatch))
                {
                    db.Testsetbatch.InsertOnSubmit(o as Testsetbatch);
                }
            }

            changes = db.GetChangeSet();
        }
    }
}
