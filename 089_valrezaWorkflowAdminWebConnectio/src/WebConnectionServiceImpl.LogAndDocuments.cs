/*
 * Each service operation opens a read-write unit of work and gets a repository from it. It then
 * performs one data operation, commits, and disposes the unit of work at the end of the using
 * block. Data crosses the service boundary as compressed bytes through PayloadHelper with its
 * default settings: results are compressed before they are returned, and incoming bytes are
 * decompressed into a Document before they are stored. Every method passes exceptions to
 * HandleException and then rethrows them, so callers still see the failure. An AutoStopwatch from
 * the shared factory spans each call.
 */
using System;
using System.ServiceModel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Core.Services;
using valreza.Workflow.Core.Util;
using Ninject;
using Ninject.Extensions.Conventions;
using System.IO;
using System.Xml.Serialization;

namespace valreza.Workflow.Admin.WebConnection
{
   public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
   {
      /// <summary>
      /// These static fields are shared by every instance of the partial class, including its other
      /// files.
      /// </summary>
      private static readonly ILog _log = LogManager.GetLogger(typeof(WebConnectionServiceImpl));
      private static readonly AutoStopwatchFactory _autoStopwatchFactory = new AutoStopwatchFactory();
      private static readonly SimpleCacheV2<ValueListClientKeyPair, byte[]> _databaseSearchCacheForWebCacheContainer = new SimpleCacheV2<ValueListClientKeyPair, byte[]>(15 * 60);

      public void EnableAllSupplierWarnings()
      {
         try
         {
            using (AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create())
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
               var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
               supplierRepository.EnableAllSupplierWarnings();
               // Commit runs only if the repository call returns normally; an exception skips it
               // and goes straight to disposal and the catch block.
               uow.Commit();
            }
         }
         catch (Exception exception)
         {
            HandleException(exception);
            // A bare throw rethrows the original exception with its stack trace intact after
            // HandleException has seen it.
            throw;
         }
      }

      #region Log Entry

      public byte[] GetLogEntriesByArchiveId(string archiveId, string stationName)
      {
         try
         {
            using (AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create())
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
               var logRepository = RepositoryFactory.Get<ILogRepository>(uow);
               var receivedLogEntires = logRepository.GetLogEntriesByArchiveId(archiveId, stationName);

               // Compression happens before Commit, so a serialization failure also prevents the
               // commit.
               byte[] responseData = PayloadHelper.ObjectToCompressedBytes(receivedLogEntires, PayloadHelper.GetDefault());

               uow.Commit();

               return responseData;
            }
         }
         catch (Exception exception)
         {
            HandleException(exception);
            throw;
         }
      }

      #endregion Log Entry

      #region Document      
      
      public void UpdateDocument(byte[] document)
      {
         try
         {
            using (AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create())
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
               // The cast throws InvalidCastException when the decompressed payload is not a
               // Document, and the outer catch handles it.
               valreza.Learning.Domain.ValueObjects.Support.Document documentToSend = (valreza.Learning.Domain.ValueObjects.Support.Document)PayloadHelper.CompressedBytesToObject(document, PayloadHelper.GetDefault(), false);

               IDocumentRepository docRepository = RepositoryFactory.Get<IDocumentRepository>(uow);
               docRepository.Update(documentToSend);

               // The update is only persisted once this commit succeeds.
               uow.Commit();
            }
         }
         catch (Exception exception)
         {
            HandleException(exception);
            throw;
         }
      }

      public string InsertDocument(byte[] document)
      {
         try
         {
            using (AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create())
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
               valreza.Learning.Domain.ValueObjects.Support.Document documentToSend = (valreza.Learning.Domain.ValueObjects.Support.Document)PayloadHelper.CompressedBytesToObject(document, PayloadHelper.GetDefault(), false);

               IDocumentRepository docRepository = RepositoryFactory.Get<IDocumentRepository>(uow);
               docRepository.Insert(documentToSend);

               uow.Commit();

               // Id is read from the same object after Insert and Commit, so the caller receives
               // whatever value that object holds once insertion has run.
               string documentId = documentToSend.Id;

               return documentId;
            }
         }
         catch (Exception exception)
         {
            HandleException(exception);
            throw;
         }
      }
      #endregion Document
   }
}
