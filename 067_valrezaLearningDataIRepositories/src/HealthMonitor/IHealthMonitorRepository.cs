/*
 * Defines storage for the health monitor. ActiveWorkstation rows are inserted, updated, deleted or
 * all reset at once, workflow storage paths are read and written by workflow name, and archive and
 * document paths and document existence are looked up by archive id.
 */
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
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
