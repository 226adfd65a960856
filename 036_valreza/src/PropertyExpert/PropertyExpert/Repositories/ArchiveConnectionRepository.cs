/*
 * Connects document pages and claim data to the database layer, keyed by BelegId: it saves a
 * document's page list, loads completion data, and changes the insurer or damage number linked to
 * a BelegId. When Constants.Test is set, the writes are skipped and GetDocumentInformation returns
 * fixed sample data, but DamageNumberExists still queries. SetDocumentPages builds a
 * ValrezaDokument from the incoming DocumentInformation, logs it through WriteLog, saves it, and
 * then copies each saved page's DokumentID and BelegID onto the matching input page, so it changes
 * the caller's object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using PropertyExpert.DataLayer.Load;
using PropertyExpert.DataLayer.Save;
using PropertyExpert.DataTransferObjects;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.PropertyExpert.PropertyExpert.Domain;
using PropertyExpert.DataTransferObjects.Tables;
using System.Diagnostics;
using valreza.ValnoVia;

namespace valreza.PropertyExpert.PropertyExpert.Repositories
{
    public class ArchiveConnectionRepository : RepositoryBase, IArchiveConnectionRepository
    {
        #region Fields

        /// <summary>
        /// Static logger shared by all instances; WriteLog sends the full, untruncated text of each
        /// message here at Debug level.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArchiveConnectionRepository));
        /// <summary>
        /// Resolved from the global kernel each time an instance is created, not passed through the
        /// constructor; WriteLog inserts log entries through it.
        /// </summary>
        private ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();

        #endregion

        #region Constructor

        public ArchiveConnectionRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion
    
        #region Methods

        public void SetDocumentPages(DocumentInformation documentInformation)
        {
            // In test mode nothing is built, logged or saved, and the caller's pages keep their
            // current ids.
            if (!Constants.Test)
            {
                var doc = new ValrezaDokument();
           
                doc.BelegId = documentInformation.BelegId;
                doc.DokumentId = documentInformation.DocumentId;
                doc.Pages = new List<RBelegDokumentDataTransferObject>();
                // Each input page becomes one row that carries the document-level BelegId and
                // DocumentId plus the page's own type, original page number and identifier.
                foreach (var page in documentInformation.Pages)
                {
                    doc.Pages.Add(new RBelegDokumentDataTransferObject()
                                      {
                                          BelegID = documentInformation.BelegId,
                                          DokumentID = documentInformation.DocumentId,
                                          DokumentTyp = page.Doctype, 
                                          Seite = page.OriginalPage,
                                          ValrezaDokumentId = page.DocumentIdentifier
                                      });
                }

                if (doc != null)
                {
                    // Every entry is tagged with the BelegId and the fixed archive id "unbekannt",
                    // so WriteLog does not skip it.
                    WriteLog("SaveValrezaDokument getartet!", doc.BelegId.ToString(), "unbekannt");
                    WriteLog("DokumentInformation:  BelegId '" + doc.BelegId + "' DokumentId '" + doc.DokumentId + "'", doc.BelegId.ToString(), "unbekannt");
                    foreach (var page in doc.Pages)
                    {
                        WriteLog("Seiten Information: ' BelegId '" + page.BelegID + "' DokumentId '" + page.DokumentID + "' DT '" + page.DokumentTyp + "' Seite '" + page.Seite + "' ID '" + page.ID + "' ValrezaDokumentId '" + page.ValrezaDokumentId + "'", doc.BelegId.ToString(), "unbekannt");
                    }
                }
                // The save runs after logging, so if it throws, the end-of-save entry and the id
                // write-back below are skipped.
                new SaveValrezaDataIntoDatabase().SaveValrezaDokument(doc);
                WriteLog("Save Valreza Dokument beendet", doc.BelegId.ToString(), "unbekannt");
                foreach (var page in doc.Pages)
                {
                    // Pages are matched on OriginalPage, so if two input pages share a page
                    // number, both saved rows write to the first of them.
                    var pageInformation = documentInformation.Pages.FirstOrDefault(c => c.OriginalPage == page.Seite);
                    pageInformation.DocumentId = page.DokumentID;
                    pageInformation.BelegId = page.BelegID;
                }
            }
        }

        public DocumentInformation GetDocumentInformation(int belegId)
        {
            if (Constants.Test)
            {
                return new DocumentInformation()
                           {
                               DamageNumber = "1234",
                               BelegId = belegId,
                               Insurer = "Allianz",
                               FullImagePath = Constants.SampleImagePath
                           };
            }
            else
            {
                // Only the damage number, absolute image path and insurer are taken from the
                // loaded completion data.
                ValrezaCompletionData result = new LoadValrezaDataFromDatabase().LoadValrezaCompletionData(belegId);

                return new DocumentInformation()
                           {
                               DamageNumber = result.SchadenNummer,
                               FullImagePath = result.AbsolutePath,
                               Insurer = result.Versicherer
                           };
            }
        }

        public void SetInsurer(int belegId, string insurer)
        {
            // Outside test mode the insurer stored for the BelegId is replaced; in test mode the
            // call does nothing.
            if (!Constants.Test)
            {
                new SaveValrezaDataIntoDatabase().ChangeVersichererByBelegId(insurer, belegId);
            }

        }

        public bool DamageNumberExists(string damageNumber)
        {
           // Runs in test mode too and returns true whenever the lookup returns any record for the
           // number.
           return new LoadSchadenFromDatabase().LoadSchadenBySchadennummer(damageNumber) != null;
        }

        public void LinkBelegIdToDamageNumber(int belegId, string damageNumber)
        {
            if (!Constants.Test)
            {
                new SaveValrezaDataIntoDatabase().ChangeSchadenNrByBelegId(damageNumber, belegId);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Logs only when belegId is non-empty and swallows every exception, so logging can never
        /// interrupt the caller.
        /// </summary>
        private void WriteLog(string message, string belegId, string archiveId, string logtype = "Info")
        {
            try
            {
                if (!string.IsNullOrEmpty(belegId))
                {
                    _log.Debug(message);
                    // The database copy is capped at 2000 characters, so a 2500-character message
                    // keeps its first 2000; the Debug log above already received it in full.
                    if (message.Length > 2000)
                        message = message.Substring(0, 2000);
                    _logService.Insert(archiveId, message, belegId, logtype, Environment.UserName, "SplitThis");
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion
    }
}
