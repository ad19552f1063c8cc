// Replacement for SFML.Net's SFML.System, written for this game from its callers and CSFML's
// headers: only the members that the game uses, handing the work on to CSFML 2.5.
using System;
using System.Runtime.InteropServices;

namespace SFML.System
{
    /// <summary>
    /// Unlike SFML.Net's Vector2f, this one defines no == or Equals of its own, so comparisons use
    /// the default field-by-field struct equality.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2f
    {
        public float X;
        public float Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2f operator +(Vector2f a, Vector2f b) => new Vector2f(a.X + b.X, a.Y + b.Y);
        public static Vector2f operator -(Vector2f a, Vector2f b) => new Vector2f(a.X - b.X, a.Y - b.Y);
        public static Vector2f operator -(Vector2f a) => new Vector2f(-a.X, -a.Y);
        public static Vector2f operator *(Vector2f a, float b) => new Vector2f(a.X * b, a.Y * b);
        public static Vector2f operator *(float a, Vector2f b) => b * a;
        public static Vector2f operator /(Vector2f a, float b) => new Vector2f(a.X / b, a.Y / b);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2u
    {
        public uint X;
        public uint Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Time
    {
        private long microseconds;

        public float AsSeconds() => sfTime_asSeconds(this);

        [DllImport("csfml-system")] private static extern float sfTime_asSeconds(Time time);
    }

    /// <summary>
    /// Unlike SFML.Net's Clock, which is disposable, this one has no Dispose, so the native clock
    /// is freed only by the finalizer.
    /// </summary>
    public class Clock
    {
        private readonly IntPtr handle = sfClock_create();

        public Time ElapsedTime => sfClock_getElapsedTime(handle);

        public Time Restart() => sfClock_restart(handle);

        ~Clock() => sfClock_destroy(handle);

        [DllImport("csfml-system")] private static extern IntPtr sfClock_create();
        [DllImport("csfml-system")] private static extern void sfClock_destroy(IntPtr clock);
        [DllImport("csfml-system")] private static extern Time sfClock_getElapsedTime(IntPtr clock);
        [DllImport("csfml-system")] private static extern Time sfClock_restart(IntPtr clock);
    }
}

namespace SFML
{
    /// <summary>
    /// Raised when CSFML cannot load a file; CSFML prints its reason on standard error.
    /// </summary>
    public class LoadingFailedException : Exception
    {
        public LoadingFailedException(string file) : base("Failed to load " + file) { }

        internal static IntPtr Check(IntPtr handle, string file) => handle != IntPtr.Zero ? handle : throw new LoadingFailedException(file);
    }
}
