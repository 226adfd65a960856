/*
 * Builds a single string from HealthMonitorDocument items, a headline and a message.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Workflow;

namespace valreza.Learning.Core.Services.HealthMonitor
{
    public interface IHealthMonitorEmailBuilder
    {
        string GetText(IEnumerable<HealthMonitorDocument> documentsForEmail, string headline, string message);
    }
}
