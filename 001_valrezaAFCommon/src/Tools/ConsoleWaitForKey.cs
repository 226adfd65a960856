using System;

namespace valreza.AF.Common.Tools
{
    public static class ConsoleWaitForKey
    {
        public static void WaitForKey()
        {
            WaitForKey(ConsoleKey.Escape);
        }

        public static void WaitForKey(ConsoleKey consoleKeyToWaitFor, bool ignoreUserInteractiveCheck = false)
        {
            // Returns at once in non-interactive sessions such as services, unless the check is
            // bypassed.
            if (!ignoreUserInteractiveCheck && !Environment.UserInteractive)
            { return; }

            var message = $"Press '{consoleKeyToWaitFor}' to shutdown...";
            Console.WriteLine(message);
            while (true)
            {
                // intercept hides the pressed key; any other key repeats the prompt.
                ConsoleKeyInfo key = Console.ReadKey(intercept: true);
                if (key.Key == consoleKeyToWaitFor)
                { break; }

                Console.WriteLine(message);
            }
        }
    }
}
