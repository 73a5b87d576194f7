/*
 * Runs PhotoLock as a console program. A background thread pushes every typed line into one queue,
 * and both the command loop and the message-box answers take from it, so an answer is never read
 * as a command. After each command the loop prints the screen. Main returns 0 when the app or the
 * input ends, and 1 when the app ends on an exception it did not handle.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Example
{
    /// <summary>
    /// The phone for PhotoLock: starts the app, then reads the user's commands from standard
    /// input, one a line, and prints the screen after each (README.md lists the commands).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Filled by ReadLines and emptied by NextLine; a "\0" entry marks the end of input.
        /// </summary>
        private static readonly BlockingCollection<string> typed = new BlockingCollection<string>();

        public static int Main()
        {
            // Background, so the process can exit while Console.ReadLine still blocks.
            new Thread(ReadLines) { IsBackground = true }.Start();
            Phone phone = new Phone(Console.WriteLine, AnswerOfUser);
            // At a terminal, a command typed while the app still works (a list that loads, an
            // import) is taken at once, as on the phone.
            if (!Console.IsInputRedirected)
            {
                phone.Interrupt = () => typed.Count > 0;
            }
            try
            {
                phone.Start();
                phone.ShowScreen(true);
                string line;
                // Stops when the app closes itself (for example, Back from its first page) or when
                // the input runs out.
                while (!phone.Closed && (line = NextLine()) != null)
                {
                    Console.WriteLine("> " + line);
                    try
                    {
                        Apply(phone, line.Trim().Split(' '));
                    }
                    catch (ArgumentException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    if (!phone.Closed)
                    {
                        phone.ShowScreen(true);
                    }
                }
                if (!phone.Closed)
                {
                    // The input ended with the app still open, so it closes as if the phone were
                    // turned off.
                    phone.Close();
                }
                Console.WriteLine("The app has closed.");
                return 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine(ex.Message + Environment.NewLine + ex.InnerException);
                return 1;
            }
        }

        private static void Apply(Phone phone, string[] words)
        {
            // "tap Select All" gives rest "Select All"; a lone "tap" gives an empty rest.
            string rest = string.Join(" ", words, 1, words.Length - 1);
            switch (words[0])
            {
                case "touch":
                    TouchAction action;
                    // The action name is parsed ignoring case, so "Down" and "down" both work.
                    if (words.Length != 4 || !Enum.TryParse(words[1], true, out action))
                    {
                        throw new ArgumentException("touch down|move|up X Y");
                    }
                    phone.Touch(action, double.Parse(words[2]), double.Parse(words[3]));
                    break;
                case "tap":
                    phone.Tap(rest);
                    break;
                case "type":
                    phone.Type(words[1], string.Join(" ", words, 2, words.Length - 2));
                    break;
                case "select":
                    // The last word is the index and the words between are the name: "select
                    // DeleteList 2" gives name "DeleteList" and index 2.
                    phone.Select(string.Join(" ", words, 1, words.Length - 2), int.Parse(words[words.Length - 1]));
                    break;
                case "back":
                    phone.Back();
                    break;
                case "leave":
                    phone.Leave();
                    break;
                default:
                    throw new ArgumentException("Commands: touch down|move|up X Y, tap NAME-OR-CAPTION, type NAME TEXT, select NAME INDEX, back, leave, ok, cancel.");
            }
        }

        // The answer to a message box is the next typed line: ok or cancel.
        private static MessageBoxResult AnswerOfUser()
        {
            // Lines other than ok or cancel are echoed and refused; if the input ends first, the
            // box gets Cancel.
            string line;
            while ((line = NextLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (line.Trim() == "ok" || line.Trim() == "cancel")
                {
                    return line.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                }
                Console.WriteLine("The message box waits for ok or cancel.");
            }
            return MessageBoxResult.Cancel;
        }

        private static string NextLine()
        {
            string line = typed.Take();
            // Turns the end-of-input marker into null for the callers' loops.
            return line == "\0" ? null : line;
        }

        private static void ReadLines()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Add(line);
            }
            typed.Add("\0");
        }
    }
}
