using System;
using valreza.Learning.Core.IServices.Scaling;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Learning.Core.Services.Scaling
{
    /// <summary>
    /// Bound by the learning system's ServiceModule; nothing in the program calls it, and its
    /// supplier fingerprint store is not in the repositories.
    /// </summary>
    public class ScalingService : ServiceBase.ServiceBase, IScalingService
    {
        public void SaveSupplierFingerprint(LearningFile learningFile)
        {
            throw new NotSupportedException("No supplier fingerprint store for the scaling.");
        }
    }
}
