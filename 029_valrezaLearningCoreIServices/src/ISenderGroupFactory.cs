/*
 * Creates a sender group, typed as Supplier, from a name and profile id, and updates its statistic
 * for a profile.
 */
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Core.IServices
{
    public interface ISenderGroupFactory
    {
        Supplier CreateSenderGroup(string nameForSendergroup, int profileId);
        void UpdateStatistic(Supplier senderGroup, int profileId);
    }
}
