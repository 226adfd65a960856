/*
 * Gives learning services a shared base that resolves dependencies from the Ninject kernel and
 * stamps entities with the session user and change time.
 */
using System;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Core.IServices;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Workflow;
using Ninject;

namespace valreza.Learning.Core.ServiceBase
{
	public abstract class ServiceBase : valreza.AF.Core.Services.ServiceBase
	{

		protected IEntityCache EntityCache
		{
			get
			{
				// The resolved cache is kept in _entityCache, but a null from TryGet is not kept,
				// so the lookup repeats on the next access.
				return _entityCache ?? (_entityCache = IoC_Kernel.Kernel.Instance.TryGet<IEntityCache>());
			}
		}

		public LearningSettings LearningSettings
		{
			// Resolved afresh on each access, unlike EntityCache.
			get { return IoC_Kernel.Kernel.Instance.TryGet<LearningSettings>(); }
		}

		public IEventManager EventManager
		{
			get { return IoC_Kernel.Kernel.Instance.TryGet<IEventManager>(); }
		}

		public void SetEntityValuesByCurrentUserSession(EntityBase entity)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");
			var session = IoC_Kernel.Kernel.Instance.TryGet<valreza.Learning.Domain.Entities.Login.IUserSession>();
			// Without a logged-in user, the user fields stay unchanged, yet LastChangeOn is still
			// set.
			if (session != null && session.Login != null && session.Login.User != null)
			{
				string sessionUser = session.Login.User.Name;
				// Sets CreatedBy only when it has not been set yet.
				if (string.IsNullOrEmpty(entity.CreatedBy))
					entity.CreatedBy = sessionUser;
				entity.ChangedBy = sessionUser;
			}
			entity.LastChangeOn = DateTime.Now;
		}


	}
}
