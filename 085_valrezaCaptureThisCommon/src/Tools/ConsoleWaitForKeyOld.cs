/*
 * Blocks the console until Escape is pressed, reprinting the shutdown prompt after every other key
 * because the flag is always true.
 */
using System;

namespace valreza.CaptureThis.Common.Tools
{
    [Obsolete("use valreza.AF.Common.Tools.ConsoleWaitForKey")]
    public static class ConsoleWaitForKeyOld
    {
        public static void WaitForKey()
        {
            bool loadStuffOnScreeEachTime = true;

            Console.WriteLine("Press ESC to shutdown...");

            // Passing true hides the pressed key, so it is not echoed to the console.
            while (Console.ReadKey(true).Key != ConsoleKey.Escape)
            {
                if (loadStuffOnScreeEachTime)
                    Console.WriteLine("Press ESC to shutdown...");
            }
        }
    }
}
