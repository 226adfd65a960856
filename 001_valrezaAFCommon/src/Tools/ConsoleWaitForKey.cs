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
            // bypassed. Mono reports every session as non-interactive and has no services: there
            // the console belongs to the user who started the program.
            if (!ignoreUserInteractiveCheck && !Environment.UserInteractive && Type.GetType("Mono.Runtime") == null)
            { return; }

            var message = $"Press '{consoleKeyToWaitFor}' to shutdown...";
            Console.WriteLine(message);
            while (true)
            {
                // Keys cannot be read from redirected input: a line (or its end) stands for the key.
                if (Console.IsInputRedirected)
                {
                    Console.ReadLine();
                    break;
                }

                // intercept hides the pressed key; any other key repeats the prompt.
                ConsoleKeyInfo key = Console.ReadKey(intercept: true);
                if (key.Key == consoleKeyToWaitFor)
                { break; }

                Console.WriteLine(message);
            }
        }
    }
}
