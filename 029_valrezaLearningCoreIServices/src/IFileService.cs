/*
 * Declares the file contract for training. It covers inserting and deleting File records by
 * archive id and keeping deleted and processed document lists. It fetches LearingFileContainer
 * instances through an IFileCommunication and IArchiveConnection, and prepares LearningFile
 * objects for a Profile by setting doctype, relevant fields, statistics and learning data. It also
 * moves or unloads training between suppliers and containers, and exposes the
 * FileLoadingNeedUserReaction event for subscribers.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities.Doctypes;
using System;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Events;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;

namespace valreza.Learning.Core.IServices

{
  public interface IFileService : IService
  {
    /// <summary>
    /// This InsertFile overload builds the record from an archive id, profile id, OcrType and a
    /// Guid row id; the second overload below takes a ready File.
    /// </summary>
    void InsertFile(string archiveId, int profileId, OcrType ocrType, Guid documentFileRowId);
    void InsertIntoDeletedDocs(string archiveId);
    void RemoveFromDeletedDocuments(string archiveId);
    /// <summary>
    /// Needs both an IFileCommunication and an IArchiveConnection, and reports through the out
    /// FileRequestResult, which implementations must assign on every normal return.
    /// </summary>
    LearingFileContainer GetFiles(FileFilterCollection filterCollection, IFileCommunication fileCommunication, IArchiveConnection archiveConnection, OcrType ocrType, out FileRequestResult fileRequestResult);
    File GetFile(int fileId);
    /// <summary>
    /// GetFilesByArchiveId returns a list, so one archive id may match several rows; this method
    /// narrows the match with the documentFileRowId Guid.
    /// </summary>
    File GetFileByArchiveId(string archiveId, Guid documentFileRowId);
    List<File> GetFilesByArchiveId(string archiveId);
    /// <summary>
    /// Do not use if you have to do something because for every
    /// single file in list is another timeconsuming Query to the
    /// Database running. Use a filtered query instead (LearnedOnly etc.)
    /// </summary>
    /// <returns>List of all files</returns>
    List<File> GetFiles();
    void UpdateFile(File file);
    void InsertFile(File file);
    void DeleteFile(File file);
    int GetDocCount(List<int> learningFieldIds);
    void ClearFileCache();
    bool SomethingTrainedOnFile(LearningFile learningFile, TrainControlMode mode);
    List<string> GetProcessedDocuments(List<string> list);
    void Initialize(LearingFileContainer learingFileContainer, Profile profile, bool useWorkflow, int fingerprintId);
    void FillStatisticData(LearningFile learningFile, Profile profile, RecognitionDocument recognitionDocument, bool useWorkflow, List<Doctype> doctypesForProfile, int fingerprintId);
    List<FileLoadFile> GetArchiveIds(FileFilterCollection collection);
    void FillLearningData(File file, Profile profile, bool recFromLearningTool);
    void InitializeRelevantFields(LearningFile learningFile, Profile profile);
    void SetDoctype(LearningFile learningFile, Profile profile);
    /// <summary>
    /// The returned state depends on both a LearningToolAction range and a TrainControlMode passed
    /// by the caller.
    /// </summary>
    LearningFileState GetFileState(LearningFile learningFile, LearningToolAction range, TrainControlMode trainControlMode);
    void RemoveFile(LearingFileContainer learingFileContainer, LearningFile learningFile, int profileId);
    /// <summary>
    /// runStatistic defaults to true; callers pass false to switch it off.
    /// </summary>
    void UnloadFileFromTraining(LearingFileContainer learingFileContainer, LearningFile learningFile, int profileId, bool runStatistic = true);
    void AddFile(LearingFileContainer learingFileContainer, LearningFile learningFile);
    LearningFile LoadFile(string archiveId, Profile profile, IArchiveConnection workflowArchiveConnection, List<LearningFile> loadedLearningFiles);
    void RemoveFromProcessedDocuments(string archiveId);
    void RemoveFromProcessedDocumentsDms(string archiveId);
    void InsertOrUpdate(File file);
    // events
    event FileLoadingNeedUserReactionEventHandler FileLoadingNeedUserReaction;
    bool IsSomethingTrained(File file);
    bool IsSomethingTrained(List<File> files);
    /// <summary>
    /// Takes two int fingerprint ids, dmsFingerprintId before fingerprintId, so swapped arguments
    /// still compile.
    /// </summary>
    void SetDoctypeForLearningTool(LearningFile learningFile, List<Doctype> doctypesForProfile,
      TrainControlMode trainControlMode, int dmsFingerprintId, int fingerprintId);
    /// <summary>
    /// The destination fingerprint comes first and the supplier id second;
    /// MoveTrainingForFileToSupplier below limits the move to one archive id.
    /// </summary>
    void MoveTrainingToNewSupplier(int destinationFingerprintId, int supplierIdForFiles);
    void UnloadFilesFromTrainingForSuppliers(LearingFileContainer learingFileContainer, int chosenProfileId, List<Supplier> supplierForFilesToRemove);
    void MoveTrainingForFileToSupplier(int destinationFingerprintId, string archiveId);
    string CreateFilePath(LearningFile learningFile);
  }
}
