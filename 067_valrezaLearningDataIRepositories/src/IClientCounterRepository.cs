using System;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Data.IRepositories {
    // ReSharper disable once InconsistentNaming
    public interface IClientCounterRepository {
        /// <summary>
        /// Gets or creates the currently used recognized document counter
        /// </summary>
        /// <param name="databaseId">Database ID to load the counter for</param>
        /// <returns></returns>
        RecognizedDocumentCounter GetOrCreateRecognizedDocumentCounter(Guid databaseId);
        /// <summary>
        /// Updates the recognized document counter
        /// </summary>
        /// <param name="recognizedDocumentCounter">The recognized document counter, which should be updated</param>
        /// <param name="databaseId">Database ID to load the counter for</param>
        void UpdateRecognizedDocumentCounter(RecognizedDocumentCounter recognizedDocumentCounter,Guid databaseId);
    }
}
