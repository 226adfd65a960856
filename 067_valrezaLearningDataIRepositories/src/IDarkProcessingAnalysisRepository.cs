/*
 * Repository contract with one insert-or-update operation for DarkProcessingAnalysis values, and
 * no Dispose.
 */
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IDarkProcessingAnalysisRepository : IRepository {
        void InsertOrUpdate(DarkProcessingAnalysis document);
    }
}
