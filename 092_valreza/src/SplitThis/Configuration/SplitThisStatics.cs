/*
 * Process-wide static values: a line break followed by a fixed hint to start the program with
 * administrator rights, and a FullVersion flag that defaults to false and is shared by every
 * caller.
 */
using System;

namespace valreza.SplitThis.Configuration
{
    public static class SplitThisStatics
    {

        public static String VistaErrorString = Environment.NewLine + "Sollten Sie Windows 7 oder Windows Vista nutzen, oder nicht als Administrator angemeldet sein, starten Sie das Programm bitte unter Administrator Rechten.";


		private static bool fullVersion;

		public static bool FullVersion
		{
			get { return SplitThisStatics.fullVersion; }
			set { SplitThisStatics.fullVersion = value; }
		}
    }
}
