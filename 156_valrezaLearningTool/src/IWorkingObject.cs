/*
 * Session object combining the learning tool and user sessions with the chosen profile, entity
 * cache, archive connection, main learning control, current action and image viewer.
 */
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.ImportExport;
using valreza.CaptureThis.Common.Presentation;

using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Files;
using System.Collections.Concurrent;
using valreza.ImageViewer;
using valreza.Licensing;


namespace valreza.LearningTool
{
    public interface IWorkingObject : ILearningToolSession, IUserSession
    {
        void ClearLoginRelatedData();
        
        Profile ChosenProfile { get; set; }

        IEntityCache EntityCache { get; set; }

        IArchiveConnection WorkflowArchiveConnection { get; set; }

        MainLearningControl LearningForm { get; set; }

        LearningToolAction LearningToolAction { get; set; }

        /// <summary>
        /// Viewer is read-only through this interface, unlike the other members, which implementers
        /// must let callers replace.
        /// </summary>
        IValrezaViewer Viewer { get; }
    }

}
