// A stand-in for SFML.Net's Joystick, since these machines have no gamepad. Up to Count pads,
// whose state comes from lines on standard input (read on a background thread) or from Send,
// and is applied at the next Update:
//   connect N | disconnect N | press N B | release N B | axis N A P
// A is one of Axis' names, P a position from -100 to 100. Buttons as on an Xbox pad: A 0, B 1,
// X 2, Y 3, LB 4, RB 5; left stick X and Y, right stick U and V.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace SFML.Window
{
    public static class Joystick
    {
        public const uint Count = 8;
        public const uint ButtonCount = 32;

        public enum Axis { X, Y, Z, R, U, V, PovX, PovY }

        private static readonly bool[] connected = new bool[Count];
        private static readonly bool[,] buttons = new bool[Count, ButtonCount];
        private static readonly float[,] axes = new float[Count, 8];
        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

        static Joystick()
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    Send(line);
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Queues one input line, as if it were read from standard input.
        /// </summary>
        public static void Send(string line) => lines.Enqueue(line);

        public static void Update()
        {
            while (lines.TryDequeue(out string line))
            {
                try
                {
                    Apply(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
                {
                    Console.Error.WriteLine("Joystick: ignored the line '" + line + "'");
                }
            }
        }

        private static void Apply(string[] words)
        {
            uint id = uint.Parse(words[1]);
            switch (words[0])
            {
                case "connect":
                case "disconnect":
                    connected[id] = words[0] == "connect";
                    break;
                case "press":
                case "release":
                    buttons[id, uint.Parse(words[2])] = words[0] == "press";
                    break;
                case "axis":
                    axes[id, (int)Enum.Parse<Axis>(words[2])] = Math.Clamp(float.Parse(words[3], CultureInfo.InvariantCulture), -100, 100);
                    break;
                default:
                    throw new FormatException();
            }
        }

        public static bool IsConnected(uint joystick) => joystick < Count && connected[joystick];

        public static bool IsButtonPressed(uint joystick, uint button) => IsConnected(joystick) && button < ButtonCount && buttons[joystick, button];

        public static float GetAxisPosition(uint joystick, Axis axis) => IsConnected(joystick) ? axes[joystick, (int)axis] : 0;
    }
}
