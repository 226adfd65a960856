/*
 * Event arguments that carry a FieldValidity from the constructor and a GotoNextTab flag.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
	public class CompletionReadyEventArgs:EventArgs
	{
		public FieldValidity CompletedValidity { get; set; }

		public bool GotoNextTab { get; set; }

		public CompletionReadyEventArgs(FieldValidity completedValidity)
		{
			this.CompletedValidity = completedValidity;
			// Starts true and stays true unless a handler sets it false.
			GotoNextTab = true;
		}
    }
}
