using valreza.AF.Core.Services;
using System;

namespace valreza.Learning.Core.IServices.SLA
{
    /// <summary>
    /// Interface for the service that provides logic for sla.
    /// </summary>
    public interface ISlaService : IService
    {
        /// <summary>
        /// Gets the time by which a sla should end. (If now + tolerance is below the given slaEndTime, you get the given slaEndTime)
        /// </summary>
        /// <param name="now">The time now</param>
        /// <param name="slaEndTime">The time calculated from a event (eg. creation of a document)</param>
        /// <param name="tolerance">The time that should be added to the current time</param>
        /// <returns></returns>
        DateTime GetTimeBeforeSlaEnds(DateTime now, DateTime slaEndTime, TimeSpan tolerance);

        /// <summary>
        /// Gets the time left until the sla kicks in.
        /// </summary>
        /// <param name="now">The current time.</param>
        /// <param name="slaEndTime">The slaTime</param>
        /// <returns>The left time</returns>
        TimeSpan GetRemainingTime(DateTime now, DateTime slaEndTime);
    }
}
