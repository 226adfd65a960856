/*
 * Wraps console use for the application: deduplicated line output, masked input, beeps, a
 * skippable countdown and window-title upkeep. A lazily computed HasConsole flag, which
 * CreateConsole and FreeConsole override, gates clearing, line filling and debugger title updates.
 * When DebugTools.IsCurrentPc is true, each written line is also kept in a history list that is
 * appended to a log file as it nears capacity. UpdateOrAppendTitle and UpdateTitleForDebugger
 * share one lock around their title changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
    public static class ConsoleTools
    {
        /// <summary>
        /// Starts with a capacity of 1000 and is flushed to disk once it holds more than 990 lines,
        /// so it never has to grow.
        /// </summary>
        private static readonly List<string> _messageHistory = new List<string>(1000);

        /// <summary>
        /// True if App was created via console. Win32 MLC Apps do not run with console. See also IsConsole.
        /// </summary>
        private static bool? _hasConsole = null;

        public static void CreateConsole(bool alwaysCreateNewConsole = true)
        {
            // The flag is set before the console is created, so HasConsole is true even while
            // creation is in progress.
            HasConsole = true;
            WinApi.CreateConsole(alwaysCreateNewConsole);
        }

        public static bool FreeConsole()
        {
            // The flag is cleared whatever WinApi.FreeConsole returns.
            HasConsole = false;
            return WinApi.FreeConsole();
        }

        public static bool HasConsole
        {
            get
            {
                // True if App was created via console. Win32 MLC Apps do not run with console. See also IsConsole.

                if(_hasConsole == null)
                {
                    // This is computed only on the first read and then reused; a later
                    // CreateConsole, FreeConsole or setter call replaces it.
                    _hasConsole = (WinApi.ConsoleCreated || ApplicationExecutableHelper.IsConsole) || Environment.GetCommandLineArgs().ArgumentExists(CmdArguments.CONSOLE);
                }

                return _hasConsole.Value;
            }

            set => _hasConsole = value;
        }

        public static string LastMessage { get; set; }

        public static void WriteLine(string message, bool denyDuplicateWrite = true)
        {
            // Only the immediately previous message is compared. For example, "A","A" writes once,
            // but "A","B","A" writes all three.
            if(denyDuplicateWrite)
            {
                if(LastMessage == message)
                {
                    //write only unique messages to console.
                    return;
                }
            }

            LastMessage = message;

            WriteLineCore(message);
        }

        private static void WriteLineCore(string message)
        {
            // On a developer PC output goes through QueuedConsole, elsewhere straight to Console.
            if(DebugTools.IsDeveloperPC())
            {
                QueuedConsole.WriteLine(message);
            }
            else
            {
                Console.WriteLine(message);
            }

            if(DebugTools.IsCurrentPc())
            {
                lock(_messageHistory)
                {
                    _messageHistory.Add(message);

                    // The flush fires at the 991st stored line, since 1000 - 10 = 990.
                    if(_messageHistory.Count > (_messageHistory.Capacity - 10))
                    {
                        var pathLogs = LogHelper.GetLogDirectory();
                        // The file name uses the application start time, so every flush in one run
                        // appends to the same file.
                        var fileName = Path.Combine(pathLogs, "ConsoleLog_" + StartupLog.ApplicationStartup.ToStringByDefaultLogFormat() + ".txt");

                        File.AppendAllLines(fileName, _messageHistory);
                        _messageHistory.Clear();

                        // These nested WriteLineCore calls re-enter the lock on the same thread,
                        // which C# lock allows. Because the list was just cleared, the separator
                        // and notice start the next batch.
                        FillLineWithChar('>');
                        WriteLineCore("Saved Console to " + fileName);
                        FillLineWithChar('<');
                    }
                }
            }
        }
        /// <summary>
        /// reads console input masked with "*".
        /// </summary>
        /// <returns></returns>
        public static string ReadMaskedLine()
        {
            string text = "";

            ConsoleKeyInfo key;

            do
            {
                key = Console.ReadKey(true);

                // Every key other than Backspace and Enter is appended as its KeyChar, including
                // keys with no printable character. Enter is not echoed, so the cursor stays on
                // the input line.
                if((key.Key != ConsoleKey.Backspace) && (key.Key != ConsoleKey.Enter))
                {
                    // Append the character to the password.
                    text += key.KeyChar;
                    // Attach the * to the screen.
                    Console.Write("*");
                }
                else
                {
                    // Implementing backspace and removing the character.
                    if((key.Key == ConsoleKey.Backspace) && (text.Length > 0))
                    {
                        // Backspace on empty input does nothing, so the text never goes below zero
                        // length.
                        text = text.Substring(0, (text.Length - 1));
                        // \b to move the cursor left then empty space to hide it then \b to move the cursor back to its original position
                        Console.Write("\b \b");
                    }
                }

                // Exit if Enter key is pressed
            } while(key.Key != ConsoleKey.Enter);

            return text;
        }

        public static string GetConsoleTitleByArguments()
        {
            var args = Environment.GetCommandLineArgs();
            var title = GetConsoleTitleByArguments(args);
            return title;
        }

        public static string GetConsoleTitleByArguments(string[] args)
        {
            // For example, prefix "[A] ", no Title argument and current title "Cap" give "[A]
            // Cap".
            var titlePrefix = args.GetValueForArgument("TitlePrefix");
            var title = args.GetValueForArgument("Title");
            if(string.IsNullOrWhiteSpace(title)) title = Console.Title;

            var titlePostfix = args.GetValueForArgument("TitlePostfix");

            var result = titlePrefix + title + titlePostfix;

            return result;
        }

        public static void BeepError()
        {
            // Three beeps signal an error, compared with the single beep of BeepInfo.
            Console.Beep();
            Console.Beep();
            Console.Beep();
        }

        public static void BeepInfo()
        {
            Console.Beep();
        }

        public static ConsoleKeyInfo PressAnyKey(string msg = null)
        {
            if(string.IsNullOrWhiteSpace(msg))
            {
                msg = "Press any key . . .";
                // With no message given, the German prompt is the one shown.
                msg = "Drücken Sie eine beliebige Taste . . .";
            }
            Console.WriteLine(msg);
            // The key is read without echo, and any key already buffered is returned at once.
            var key = Console.ReadKey(true);
            return key;
        }

        /// <summary>
        /// Once set through the 'i' choice, every later Countdown in the process returns
        /// immediately.
        /// </summary>
        private static bool ignoreCountdown = false;

        /// <summary>
        /// in seconds
        /// </summary>
        /// <param name="seconds"></param>
        /// <param name="silent"></param>
        public static void Countdown(int seconds, bool silent = false)
        {
            if(ignoreCountdown) return;

            Console.WriteLine("Please wait...");

            // For example, seconds 3 prints "3,2,1," with a one-second sleep after each number.
            // Zero or a negative value prints only "Please wait..." and "finished!".
            for(var counter = seconds; counter > 0; counter--)
            {
                Console.Write(string.Format("{0},", counter));

                if(!silent)
                {
                    Console.Beep();
                }

                Thread.Sleep(1000);

                // PressAnyKey consumes the key already in the buffer, so the key that interrupted
                // the countdown is the one checked. 'b' stops and prints "finished!", 'i' returns
                // silently, and any other key resumes the count.
                if(Console.KeyAvailable)
                {
                    var key = PressAnyKey("Press 'b' to break or 'i' to ignore countdowns for this session");

                    if(key.KeyChar == 'b')
                    {
                        break;
                    }

                    if(key.KeyChar == 'i')
                    {
                        ignoreCountdown = true;
                        return;
                    }
                }
            }

            Console.WriteLine("finished!");
        }

        public static void UpdateTitleForDebugger()
        {
            if(HasConsole)
            {
                if(DebugTools.IsDeveloperPC())
                {
                    var debugText = "(Debugger.IsAttached)";
                    // The title text itself serves as the state, so the suffix is added or removed
                    // only when it disagrees with Debugger.IsAttached.
                    var debuggerIsAttachedDisplayed = Console.Title.Contains(debugText);

                    if(debuggerIsAttachedDisplayed && !System.Diagnostics.Debugger.IsAttached)
                    {
                        lock(_updateTitleLock)
                        {
                            var title = Console.Title.Replace(debugText, "");
                            Console.Title = title.Trim();
                        }
                    }
                    else if(!debuggerIsAttachedDisplayed && System.Diagnostics.Debugger.IsAttached)
                    {
                        lock(_updateTitleLock)
                        {
                            var title = Console.Title + " " + debugText;
                            Console.Title = title.Trim();
                        }
                    }
                }
            }
        }

        public static void FillLineWithChar(char charToUseForLine = '-')
        {
            if(!HasConsole) return;

            try
            {
                // This goes through WriteLineCore, so separator lines bypass the duplicate check
                // and do not change LastMessage.
                WriteLineCore(string.Empty.PadRight(NumberOfCharsToFillLine, charToUseForLine));
            }
            catch(Exception)
            {
                // do nothing..
            }
        }

        public static int NumberOfCharsToFillLine
        {
            get
            {
                try
                {
                    int windowWidth = Console.WindowWidth; //<https://stackoverflow.com/questions/12505084/how-do-i-clear-the-console-uh-ringbuffer-and-its-backlog>
                    _charsToFillLine = windowWidth;
                }
                catch(Exception)
                {
                    _charsToFillLine = 80;
                }

                // One character is left off so a full-width line does not wrap. For example, width
                // 120 gives 119 characters, and the 80 fallback, used when WindowWidth throws,
                // gives 79.
                return _charsToFillLine - 1; //workaround line break
            }
        }

        private static int _charsToFillLine = 80;
        private static readonly object _updateTitleLock = new object();

        public static void UpdateOrAppendTitle(string key, string value)
        {
            // Title changes are skipped when the process is not interactive.
            if(!Environment.UserInteractive) return;

            lock(_updateTitleLock)
            {
                var title = Console.Title;
                var result = UpdateOrAppendTitleCore(title, key, value);
                Console.Title = result.Trim();
            }
        }

        /// <summary>
        /// Replaces, removes or appends a space-delimited key=value token in the title. For
        /// example, "App Env=Dev Db=X" with key "Env" and value "Test" gives keyStartIndex 4 and
        /// valueEndIndex 11, so the result is "App Env=Test Db=X". An empty value gives "App Db=X".
        /// </summary>
        internal static string UpdateOrAppendTitleCore(string title, string key, string value)
        {
            //<Title> {key}={value}
            //update <value>

            try
            {
                string result = title.Trim();
                int keyStartIndex = result.IndexOf(key);
                if(keyStartIndex >= 0)
                {
                    //contains value already, so remove it
                    int valueEndIndex = result.IndexOf(" ", keyStartIndex);
                    if(!(valueEndIndex > 0))
                    {
                        valueEndIndex = result.Length;
                    }

                    // If the key starts the title, the length here is -1 and Substring throws; the
                    // catch then returns the title unchanged.
                    string titleBeforeKey = result.Substring(0, keyStartIndex - 1).Trim();
                    string titleAfterKey = result.Substring(valueEndIndex).Trim();

                    if(string.IsNullOrWhiteSpace(value))
                    {
                        result = titleBeforeKey + " " + titleAfterKey;
                    }
                    else
                    {
                        // Spaces become underscores so the next update can find the value's end at
                        // the following space.
                        value = value.Replace(" ", "_");
                        result = titleBeforeKey + " " + key + "=" + value + " " + titleAfterKey;
                    }
                }
                else
                {
                    //value not found, so append
                    if(!string.IsNullOrWhiteSpace(value))
                    {
                        value = value.Replace(" ", "_");
                        result += " " + key + "=" + value;
                    }
                }

                return result.Trim();
            }
            catch(Exception)
            {
                return title;
            }
        }

        /// <summary>
        /// With loop false, it returns the first key read. With loop true, it keeps reading until
        /// Escape or until a key is already buffered at the loop check. If a key is buffered on
        /// entry, it returns the default key without reading.
        /// </summary>
        private static ConsoleKeyInfo ReadKey(bool loop = false)
        {
            // prevent workarounds on console write > https://stackoverflow.com/questions/10589209/getting-no-keyboard-ready-information-in-console-for-blank-line-added-at-the-en#comment79564896_10592324

            ConsoleKeyInfo ki = default;
            while(!Console.KeyAvailable)
            {
                if(ki.Key == ConsoleKey.Escape) break;

                // Get the next character from the buffer 
                ki = Console.ReadKey(true);

                switch(ki.Key)
                {
                    case ConsoleKey.Escape:
                        // Escape echoes its own character when both Caps Lock and Num Lock are on,
                        // and otherwise prints "Escape was pressed".
                        if(Console.CapsLock && Console.NumberLock)
                        {
                            Console.WriteLine(ki.KeyChar);
                        }
                        else
                        {
                            Console.WriteLine($"{ki.Key} was pressed");
                        }
                        break;
                }
                if(!loop) return ki;
            }

            return ki;
        }

        public static void Clear()
        {
            if(HasConsole)
            {
                Console.Clear();
                // Resetting LastMessage lets the next message print even if it equals the one
                // written before clearing.
                LastMessage = string.Empty;

                if(DebugTools.IsDeveloperPC())
                {
                    Console.WriteLine("Cleared Console");
                }
            }
        }


    }
}
