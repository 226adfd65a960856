/*
 * Keeps the document monitor's filter settings in a binary file in the user's profile folder. Load
 * deserialises that file and falls back to DocumentMonitorFilterFactory's defaults when the file
 * is absent or reading fails. Save writes it back and only logs failures. The factory's default
 * has the completion step, five document states, three search columns, a twelve-hour window and a
 * cap of 100000 documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Workflow.Core;

namespace valreza.Learning.Data.Repositories
{
    public class DocumentMonitorFilterFactory
    {
        public DocumentMonitorFilter Create()
        {
            var filter = new DocumentMonitorFilter();
            // ProcessingSteps is replaced with a new list, while States is used as the constructor
            // created it and filled only when empty.
            filter.ProcessingSteps = new List<int>();
            filter.ProcessingSteps.Add(ProcessingStepConstants.Completion);

            if (!filter.States.Any())
            {
                filter.States.Add((int)DocumentStates.INCOMPLETE);

                filter.States.Add((int)DocumentStates.COMPLETE);

                filter.States.Add((int)DocumentStates.PROOF);

                filter.States.Add((int)DocumentStates.UNLICENSED);

                //Offizieller Workflow
                filter.States.Add((int)DocumentStates.COMPLETEPROOF);
            }

            filter.AdvancedSearchEnabled = false;
            // Keeps only the ArchivId, Barcode and Filename entries of the column filter values
            // and stores their ValueType.
            var searchColumns = (DocumentMonitorColumnFilter.GetValues().Where(x =>  x.ValueType == DocumentMonitorColumnFilter.Value.ArchivId ||
                                                                                      x.ValueType == DocumentMonitorColumnFilter.Value.Barcode ||
                                                                                      x.ValueType == DocumentMonitorColumnFilter.Value.Filename).Select(x => x.ValueType)).ToList();

            filter.SearchColumns = searchColumns;

            filter.TimeSpan = DocumentMonitorTimeFilter.Value.TwelfHours;
            filter.MaxLastDocumentToAnalyze = 100000;

            return filter;
        }
    }

    public class DocumentMonitorFilterRepository : RepositoryBase, IDocumentMonitorFilterRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentMonitorFilterRepository));

        /// <summary>
        /// Reading never throws: a missing file yields a fresh default filter, and any exception
        /// while locating or deserialising the file is logged and also yields the default.
        /// </summary>
        public DocumentMonitorFilter Load()
        {
            DocumentMonitorFilter filter;
            try
            {
                var filename = GetConfigFile();
                if (File.Exists(filename))
                    filter = BinarySerializer.Deserialize<DocumentMonitorFilter>(filename);
                else
                    filter = new DocumentMonitorFilterFactory().Create();
            }
            catch (Exception e)
            {
                _log.Error(e);
                filter = new DocumentMonitorFilterFactory().Create();
            }
            return filter;
        }

        public void Save(DocumentMonitorFilter documentMonitorFilter)
        {
            try
            {
                var filename = GetConfigFile();
                // Errors are logged and swallowed, so the caller is not told when a save fails.
                BinarySerializer.Serialize(documentMonitorFilter, filename);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private static string GetConfigFile()
        {
            string captureThisPath = CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile();
            // The file name is fixed, so all filters of one user profile share this single file.
            string filename = Path.Combine(captureThisPath, "DocumentMonitorFilter.bin");
            return filename;
        }

        public DocumentMonitorFilterRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
