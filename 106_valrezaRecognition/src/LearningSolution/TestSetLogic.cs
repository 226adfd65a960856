/*
 * Runs four test sets of 500 documents each, and each set switches on a different combination of
 * the profile's free-form, DMS and supplier-learning recognition. OnStartDocument applies the
 * switches for the current set and clears stored recognition results on the very first document.
 * OnFinishedDocument serializes every document into a per-set debug folder. After the last
 * document of a set, it runs two external tools, clears the results again and moves to the next
 * set. Both methods share the set number and the document counter, so one instance has to see
 * every document in order.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace valreza.Recognition.LearningSolution
{
    public class TestSetLogic
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TestSetLogic));

        /// <summary>
        /// Started and awaited when a set completes: the completion export first, then the report
        /// console.
        /// </summary>
        private const string PathToQsConsole = @"C:\Projekte\CaptureThis\trunk\valreza.QualityAssurance.Console\bin\Debug\valreza.QualityAssurance.Console.exe";
        private const string PathToCompletionImport = @"C:\Projekte\CaptureThis\trunk\ExportCompletionDataToXML\bin\Debug\ExportCompletionDataToXML.exe";

        /// <summary>
        /// Zero-based count of finished documents in the current set.
        /// </summary>
        private int _testsetDocumentIndex = 0;
        /// <summary>
        /// Set number from 1 to 4; -1 means no document has started yet, which triggers the initial
        /// reset.
        /// </summary>
        private int _currentTestset = -1;

        private const int TestSetSize = 500;

        /// <summary>
        /// A null profile throws before the try block and so reaches the caller; any other failure
        /// is logged and swallowed.
        /// </summary>
        public void OnStartDocument(Profile currentProfile, RecognitionDocument currentDocument)
        {
            if (currentProfile == null) throw new ArgumentNullException("currentProfile");
            try
            {
                // Reset RecResults at the very first Document
                if (_currentTestset < 1)
                {
                    ResetRecResults();
                    _currentTestset = 1;
                }

                // Set 1 enables all three strategies, and sets 2 to 4 each enable exactly one,
                // written onto the passed profile.
                if (_currentTestset == 1)
                {
                    currentProfile.EnableFreeFormRecognition = true;
                    currentProfile.EnableDmsRecognition = true;
                    currentProfile.EnableSupplierLearningRecognition = true;
                }
                else if (_currentTestset == 2)
                {
                    currentProfile.EnableFreeFormRecognition = true;
                    currentProfile.EnableDmsRecognition = false;
                    currentProfile.EnableSupplierLearningRecognition = false;
                }
                else if (_currentTestset == 3)
                {
                    currentProfile.EnableFreeFormRecognition = false;
                    currentProfile.EnableDmsRecognition = true;
                    currentProfile.EnableSupplierLearningRecognition = false;
                }
                else if (_currentTestset == 4)
                {
                    currentProfile.EnableFreeFormRecognition = false;
                    currentProfile.EnableDmsRecognition = false;
                    currentProfile.EnableSupplierLearningRecognition = true;
                }
                else
                {
                    //run recognition with run-time strategy settings
                }

            }
            catch (Exception x)
            {
                _log.Error(x);
            }

        }

        public void OnFinishedDocument(Profile currentProfile, RecognitionDocument currentDocument)
        {
            try
            {
                // Serialize doc
                var debugPath = DebugTools.GetDebuggingPath(true);
                var filePathRecDoc = Path.Combine(debugPath, $"TestSet{_currentTestset}\\{currentDocument.ArchiveId}.recDoc");
                var folder = Path.GetDirectoryName(filePathRecDoc);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                BinarySerializer.Serialize(currentDocument, filePathRecDoc);

                // Documents 1 to 499 only increment the counter. The 500th finds 499 + 1 = 500,
                // which is not below TestSetSize, and closes the set.
                if (_testsetDocumentIndex + 1 < TestSetSize)
                {
                    _testsetDocumentIndex++;
                    return;
                }

                Process.Start(PathToCompletionImport).WaitForExit();

                // Generate report
                var arguments = $"/FileName=TestsetNo{_currentTestset}_TotalSize{TestSetSize+1}.csv";
                Process.Start(PathToQsConsole, arguments).WaitForExit();


                // Testset reset
                ResetRecResults();
                _testsetDocumentIndex = 0;
                _currentTestset++;

                // After set 4, the number wraps to 1 and the thread then beeps every 15 seconds
                // forever, so this call never returns.
                if (_currentTestset > 4)
                {
                    _currentTestset = 1;
                    Console.WriteLine("Finished all TestSets! Endless sleep!...");
                    while (true)
                    {
                        Console.Beep();
                        Thread.Sleep(15000);
                    }
                }
            }
            catch (Exception x)
            {
                _log.Error(x);
                // A failure on the closing document of a set still advances the set. A failure on
                // an earlier document leaves the counter unchanged, so that document is not
                // counted.
                if (_testsetDocumentIndex + 1 >= TestSetSize)
                {
                    _testsetDocumentIndex = 0;
                    _currentTestset++;
                }
            }
        }

        /// <summary>
        /// Deletes all rows from five recognition tables and resets Status, Lock and NextStep on
        /// every Documents row. The connection is closed even if a statement fails, and the
        /// exception then propagates to the caller's handler.
        /// </summary>
        private static void ResetRecResults()
        {
            var connectionfactory = Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>();
            var connection = connectionfactory.Create();
            try
            {
                connection.Open();
                var sqlRunner = new SqlScriptRunner(connection.Connection);

                // Delete recresults to accomplisch processing in testset 1
                var sqlcmd = "DELETE FROM [dbo].[RecognitionDocResults]";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
                sqlcmd = "DELETE FROM [dbo].[RecognitionDocuments]";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
                sqlcmd = "DELETE FROM [dbo].[RecognitionFieldResults]";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
                sqlcmd = "DELETE FROM [dbo].[RecognitionResults]";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
                sqlcmd = "DELETE FROM [dbo].[RecognizedLineItems]";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
                sqlcmd = "UPDATE [dbo].[Documents] SET [Status] = 1, [Lock] = 0, [NextStep] = 4";
                sqlRunner.RunScriptFile(sqlcmd, false, false);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
