using System;

using valreza.AF.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Login;

using Ninject;

namespace valreza.Learning.Core.ServiceBase
{
	/// <summary>
	///     Learning Service Base
	/// </summary>
	public abstract class ServiceBase : valreza.AF.Core.Services.ServiceBase
	{
		#region Kernel Factory

		/// <summary>
		///     see AF.Core.Services.ServiceBase
		/// </summary>
		private IEntityCache _entityCache;
		protected IEntityCache EntityCache
		{
			get
			{
				// The first non-null result is cached per instance. A null from TryGet is not
				// cached, so the lookup repeats until a binding exists.
				return this._entityCache ?? (this._entityCache = IoC_Kernel.Kernel.Instance.TryGet<IEntityCache>());
			}
		}

		/// <summary>
		///     Get LearningSettings
		/// </summary>
		public LearningSettings LearningSettings
		{
			get
			{
				// Resolved again on every access and not cached, so callers get whatever the
				// container binds now and may get null.
				return global::valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<LearningSettings>();
			}
		}

		/// <summary>
        ///     Gets the event manager.
        /// </summary>
        /// <value>
        ///     The event manager.
        /// </value>
        public IEventManager EventManager
		{
			get
			{
				// Resolved on each access like LearningSettings; may be null when no event manager
				// is bound.
				return IoC_Kernel.Kernel.Instance.TryGet<IEventManager>();
			}
		}
		#endregion

		#region UserSession
		/// <summary>
		///     Set User and LastChanged entity base properties
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="isInsert">if set to <c>true</c> [is insert].</param>
		public void SetEntityValuesByCurrentUserSession(EntityBase entity, bool isInsert = false)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			var userSession = IoC_Kernel.Kernel.Instance.TryGet<IUserSession>();
			// Each link may be missing, for example outside an interactive login; the user fields
			// are then left untouched instead of being cleared.
			if (userSession != null && userSession.Login != null && userSession.Login.User != null)
			{
				string userName = userSession.Login.User.Name;

				// CreatedBy is written only on insert so that updates keep the original creator;
				// ChangedBy is written on every call.
				if (isInsert == true)
				{
					entity.CreatedBy = userName;
				}

				entity.ChangedBy = userName;
			}

			// The change time is stamped even when no user session or user is resolved, so
			// LastChangeOn always moves while CreatedBy and ChangedBy may keep their old values.
			// It uses local time, not UTC.
			entity.LastChangeOn = DateTime.Now;
		}
		#endregion

		#region static CURRENT APPLICATION CODE

		/// <summary>
		/// Gets or sets the master data synchronize.
		/// </summary>
		/// <value>
		/// The is master data synchronize.
		/// If true the current application is the master data synchronize
		/// and the service is not executed online with the IoC within any other application!
		/// </value>
		public static bool IsMasterdataSync
		{
			// These flags only forward to ApplicationExecutableHelper, so a value set here is
			// shared process-wide with every other reader of that helper.
			get { return ApplicationExecutableHelper.IsMasterdataSync; }
			set { ApplicationExecutableHelper.IsMasterdataSync = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is completion or training.
		/// </summary>
		/// <value>
		/// Is true if the learn done by CompletionInfoData
		/// </value>
		public static bool IsCompletionOrTraining
		{
			get
			{
				return ApplicationExecutableHelper.IsCompletionOrTraining;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is recognition or statistic.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is recognition or statistic; otherwise, <c>false</c>.
		/// </value>
		public static bool IsRecognitionOrStatistic
		{
			get
			{
				return ApplicationExecutableHelper.IsRecognitionOrStatistic;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is updater.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is updater; otherwise, <c>false</c>.
		/// </value>
		public static bool IsUpdater
		{
			get { return ApplicationExecutableHelper.IsUpdater; }
			set { ApplicationExecutableHelper.IsUpdater = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [data viewer] shows the CheckForCorrectnessInfo forms.
		/// </summary>
		/// <value>
		///   <c>true</c> if [data viewer]; otherwise, <c>false</c>.
		/// </value>
		public static bool IsSupportDataViewer
		{
			get { return ApplicationExecutableHelper.IsSupportDataViewer; }
			set { ApplicationExecutableHelper.IsSupportDataViewer = value; }
		}
		#endregion
	}
}
