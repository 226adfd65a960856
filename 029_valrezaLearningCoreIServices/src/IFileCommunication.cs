/*
 * Declares how learning files are requested and loaded from an archive, through an
 * IArchiveConnection held in ArchiveLink or passed with each call. Unlike the service interfaces
 * beside it, it does not derive from IService.
 */
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Training;

namespace valreza.Learning.Core.IServices
{
  public interface IFileCommunication
  {
    IArchiveConnection ArchiveLink { get; set; }
    /// <summary>
    /// Every implementation must assign the out FileRequestResult before a normal return, so
    /// callers always receive a result alongside the container.
    /// </summary>
    LearingFileContainer RequestLearningFiles(Profile profile, System.Collections.Generic.IList<LearningFile> files, IArchiveConnection archiveConnection, out FileRequestResult result);
    FileStatusInArchive LoadFileFromArchive(LearningFile learningFile, Profile profile, IArchiveConnection archiveConnection, bool onlyLoadOcrFile = false);
    /// <summary>
    /// onlyLoadOcrFile defaults to false in both loaders; RequestFiles also requires a
    /// forceFileRequest flag.
    /// </summary>
    FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile, IArchiveConnection archiveConnection, bool forceFileRequest, bool onlyLoadOcrFile = false);
  }
}
