using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.HealthMonitor
{
    /// <summary>
    /// Contract of HealthMonitorRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IHealthMonitorRepository : IRepository, IDisposable
    {
        void Insert(ActiveWorkstation station);
        void ResetAllActiveWorkstations();
        void Delete(ActiveWorkstation station);
        void Update(ActiveWorkstation station);
        string GetArchivePath(string archiveId);
        string GetStoragePath(string wfName);
        void SetStoragePath(string workflowName, string storagePath);
        string GetDocumentPath(string wfName, string archiveId);
        bool DocumentExists(string archiveId);
    }
}
