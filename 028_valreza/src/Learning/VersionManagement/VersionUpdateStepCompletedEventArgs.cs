/*
 * Adds the elapsed time to the version, description and percent that the base step event args
 * carry, so listeners learn how long a completed update step took.
 */
using System;

namespace valreza.Learning.VersionManagement
{
	public class VersionUpdateStepCompletedEventArgs : VersionUpdateStepBaseEventArgs
	{
		#region fields
		private TimeSpan _elapsedTime;
		#endregion

	
		#region properties
		public TimeSpan ElapsedTime
		{
			get
			{
				return _elapsedTime;
			}

			set
			{
				_elapsedTime = value;
			}
		}
		#endregion

	
		#region constructors
		/// <summary>
		/// The first three values go to the base class; the elapsed time is stored here and can
		/// still be changed through ElapsedTime.
		/// </summary>
		public VersionUpdateStepCompletedEventArgs(Version version, string description, int percent, TimeSpan elapsedTime)
			: base(version, description, percent)
		{
			this._elapsedTime = elapsedTime;
		}

		#endregion
	}
}
