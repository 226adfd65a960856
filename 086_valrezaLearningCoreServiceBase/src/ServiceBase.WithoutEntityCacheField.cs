/*
 * Gives learning services shared helpers: an entity cache, settings and event manager taken from
 * the IoC kernel, audit stamping of entities from the current user session, and static
 * pass-throughs to ApplicationExecutableHelper flags.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Login;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.CaptureThis.Common.Workflow;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.ServiceBase
{
    public abstract class ServiceBase : AF.Core.Services.ServiceBase
    {
        /// <summary>
        /// Resolved on first use and stored; a null result is not stored, so the lookup is retried
        /// on the next access.
        /// </summary>
        protected IEntityCache EntityCache => _entityCache ?? (_entityCache = Kernel.Instance.TryGet<IEntityCache>());

        #region [Application related data Helper]

        /// <summary>
        /// Looked up from the kernel on every access rather than kept.
        /// </summary>
        public LearningSettings LearningSettings {
            get {
                return Kernel.Instance.TryGet<LearningSettings>();
            }
        }

        public IEventManager EventManager {
            get {
                return Kernel.Instance.TryGet<IEventManager>();
            }
        }

        public void SetEntityValuesByCurrentUserSession(EntityBase entity, bool isInsert = false)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            // Without a session that has a logged-in user, the name fields stay untouched, but
            // LastChangeOn is still set, in local time.
            var userSession = Kernel.Instance.TryGet<IUserSession>();
            if (userSession != null && userSession.Login != null && userSession.Login.User != null)
            {
                var currentUserName = userSession.Login.User.Name;

                // CreatedBy is written only on insert, so updates keep the original creator.
                if (isInsert)
                    entity.CreatedBy = currentUserName;

                entity.ChangedBy = currentUserName;
            }

            entity.LastChangeOn = DateTime.Now;
        }
        #endregion

        #region [Application Executable Type Helper]

        /// <summary>
        /// Setters write straight through to the helper, so every service sees a change.
        /// </summary>
        public static bool IsMasterdataSync { get => ApplicationExecutableHelper.IsMasterdataSync; set => ApplicationExecutableHelper.IsMasterdataSync = value; }

        public static bool IsCompletionOrTraining => ApplicationExecutableHelper.IsCompletionOrTraining;

        public static bool IsRecognitionOrStatistic => ApplicationExecutableHelper.IsRecognitionOrStatistic;

        public static bool IsUpdater { get => ApplicationExecutableHelper.IsUpdater; set => ApplicationExecutableHelper.IsUpdater = value; }

        public static bool IsSupportDataViewer { get => ApplicationExecutableHelper.IsSupportDataViewer; set => ApplicationExecutableHelper.IsSupportDataViewer = value; }

        #endregion
    }
}
