/*
 * Data access contract behind ArchiveService: stores and reads a document's page map by beleg id,
 * sets the insurer, checks whether a damage number exists and links a beleg id to one.
 */
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.AF.Data.Repositories;
using PropertyExpert.DataTransferObjects;

namespace valreza.PropertyExpert.PropertyExpert.Repositories
{
    public interface IArchiveConnectionRepository: IRepository
    {
        void SetDocumentPages(DocumentInformation documentInformation);
        DocumentInformation GetDocumentInformation(int belegId);
        void SetInsurer(int belegId, string insurer);
        bool DamageNumberExists(string damageNumber);
        void LinkBelegIdToDamageNumber(int belegId, string damageNumber);
    }
}
