using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Learning.Core.IServices.Scaling
{
    /// <summary>
    /// Interface for the service that provides all scaling functionallity.
    /// </summary>
    public interface IScalingService : IService
    {
        /// <summary>
        /// Saves the information about the scaling regions into the supplier.
        /// </summary>
        /// <param name="learningFile">the information about the referenceObject.</param>
        void SaveSupplierFingerprint(LearningFile learningFile);
    }
}
