// Replacement for SFML.Net's SFML.Window, written for this game from its callers and CSFML's
// headers: only the members that the game uses, handing the work on to CSFML 2.5. The gamepads
// are a stand-in of their own, in Joystick.cs.
using System;
using System.Runtime.InteropServices;

namespace SFML.Window
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoMode
    {
        public uint Width;
        public uint Height;
        public uint BitsPerPixel;

        public VideoMode(uint width, uint height)
        {
            Width = width;
            Height = height;
            BitsPerPixel = 32;
        }

        public static VideoMode DesktopMode => sfVideoMode_getDesktopMode();

        [DllImport("csfml-window")] private static extern VideoMode sfVideoMode_getDesktopMode();
    }

    [Flags]
    public enum Styles
    {
        Fullscreen = 1 << 3
    }

    public static class Keyboard
    {
        /// <summary>
        /// The keys that the game reads, with CSFML's numbers (sfKeyCode).
        /// </summary>
        public enum Key
        {
            R = 17,
            Escape = 36
        }
    }

    public class KeyEventArgs : EventArgs
    {
        public Keyboard.Key Code;

        public KeyEventArgs(Keyboard.Key code)
        {
            Code = code;
        }
    }

    public class SizeEventArgs : EventArgs
    {
        public uint Width;
        public uint Height;

        public SizeEventArgs(uint width, uint height)
        {
            Width = width;
            Height = height;
        }
    }
}
