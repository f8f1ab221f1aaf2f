/*
 * After the game is configured and booted, a background thread queues lines from standard input.
 * The main loop runs one queued command when there is one, and otherwise one paced frame. It ends
 * on `quit`, or once input has ended and the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Example
{
    // The start and the frame loop: commands from standard input, else one paced frame.
    public static class Program
    {
        static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        /// <summary>
        /// Set only after the reader's last Enqueue, so once it reads true every line is already
        /// queued.
        /// </summary>
        static volatile bool inputEnded;

        public static int Main(string[] args)
        {
            Game.Configure(args);
            Game.Boot();
            Console.WriteLine("Cartoon Tanks started at the menu. Commands: " + Commands.Help);
            Commands.RealTime = true;

            Thread reader = new Thread(ReadInput);
            reader.IsBackground = true;
            reader.Start();

            while (true)
            {
                string line;
                if (lines.TryDequeue(out line))
                {
                    if (!Commands.Run(line))
                    {
                        break;
                    }
                }
                else if (inputEnded)
                {
                    // Checked again because a final line may be queued between the failed
                    // TryDequeue and the read of the flag.
                    if (lines.IsEmpty)
                    {
                        break;
                    }
                }
                else
                {
                    Game.Frame(true);
                }
            }
            Game.Quit();
            return 0;
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        }
    }
}
