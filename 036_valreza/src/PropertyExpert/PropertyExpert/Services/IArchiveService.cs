/*
 * Contract implemented by ArchiveService: copying archived documents into SplitThis, plus single
 * calls for page maps, the insurer, damage number checks and linking a document to a damage
 * number.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.PropertyExpert.PropertyExpert.Domain;

namespace valreza.PropertyExpert.PropertyExpert.Services
{
    public interface IArchiveService: IService
    {
        void CopyFilesFromArchiveToSplitThis(Profile profile);
        DocumentInformation GetDocumentInformation(int belegId);
        void SetInsurer(int documentId, string insurer);
        bool DamageNumberExists(string damageNumber);
        void LinkDocumentIdToDamageNumber(int documentId, string damageNumber);
        void SetDocumentPages(DocumentInformation documentInformation);
    }
}
