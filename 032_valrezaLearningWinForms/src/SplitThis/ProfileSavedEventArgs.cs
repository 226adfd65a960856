/*
 * Event arguments holding a SplitThisProfile given at construction, which can be replaced
 * afterwards.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
	public class ProfileSavedEventArgs:EventArgs
	{
		public SplitThisProfile Profile { get; set; }

		public ProfileSavedEventArgs(SplitThisProfile profile)
		{
			this.Profile = profile;
		}
	}
}
