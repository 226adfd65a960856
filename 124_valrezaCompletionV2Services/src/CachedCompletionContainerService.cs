/*
 * Wraps another completion container service and keeps the common completion data it returns in
 * memory. Repeated GetCommonCompletionData calls reach the wrapped service only when nothing is
 * cached yet or the last load is older than the cache time. GetCompletionData and WriteBack are
 * passed straight through without caching.
 */
using System;

using valreza.CompletionV2.Common.Container;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.Services {

	public class CachedCompletionContainerService : ICompletionContainerService {

		#region Fields

		private readonly ICompletionContainerService _completionContainerService;

		private CommonCompletionData _cache;
		private TimeSpan _cacheTime;

		/// <summary>
		/// Starts at construction time, but the null check on _cache still forces the first load;
		/// after that it holds the moment of the last reload.
		/// </summary>
		private DateTime _lastRequest = DateTime.Now;

		#endregion //Fields

		#region Constructors

		public CachedCompletionContainerService()
		{
			_cacheTime = DefaultCacheTime;
		}

		public CachedCompletionContainerService(ICompletionContainerService completionContainerService) : this()
		{
			if (completionContainerService == null)
				throw new ArgumentNullException("completionContainerService");
			_completionContainerService = completionContainerService;
		}

		#endregion //Constructors

		#region Properties

		public TimeSpan DefaultCacheTime {
			get { return TimeSpan.FromMinutes(5); }
		}

		public TimeSpan CacheTime {
			get { return _cacheTime; }
			// A new value takes effect at the next GetCommonCompletionData check; with zero,
			// almost every call reloads.
			set { _cacheTime = value; }
		}

		#endregion //Properties

		#region ICompletionContainerService Members

		/// <summary>
		/// Gets the common completion data, cached for the configured cache time.
		/// </summary>
		public CommonCompletionData GetCommonCompletionData()
		{
			// Example with the default five minutes: data loaded at minute 0 is returned from
			// cache for a call at minute 4, while a call at minute 6 reloads and restarts the
			// window.
			if (_cache == null || _lastRequest < DateTime.Now.Subtract(_cacheTime)) {
				_cache = _completionContainerService.GetCommonCompletionData();
				_lastRequest = DateTime.Now;
			}
			return _cache;
		}

		/// <summary>
		/// Gets the completion data.
		/// </summary>
		/// <param name="container">The container.</param>
		public void GetCompletionData(ref ToCompleteDataContainer container)
		{
			_completionContainerService.GetCompletionData(ref container);
		}

		/// <summary>
		/// Writes the completed data back.
		/// </summary>
		/// <param name="container">The container.</param>
		public void WriteBack(CompletedDataContainer container)
		{
			_completionContainerService.WriteBack(container);
		}

		#endregion
	}

}
