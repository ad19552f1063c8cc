// Replacement for SFML.Net's SFML.Audio, written for this game from its callers and CSFML's
// headers: only the members that the game uses, handing the work on to CSFML 2.5.
using System;
using System.Runtime.InteropServices;

namespace SFML.Audio
{
    public enum SoundStatus
    {
        Stopped,
        Paused,
        Playing
    }

    /// <summary>
    /// None of these audio types has Dispose or a finalizer, so their CSFML objects last until the
    /// process ends; SFML.Net's types destroy theirs on Dispose or finalization.
    /// </summary>
    public class SoundBuffer
    {
        internal readonly IntPtr Handle;

        public SoundBuffer(string filename)
        {
            Handle = LoadingFailedException.Check(sfSoundBuffer_createFromFile(filename), filename);
        }

        [DllImport("csfml-audio")] private static extern IntPtr sfSoundBuffer_createFromFile(string filename);
    }

    public class Sound
    {
        private readonly IntPtr handle = sfSound_create();
        private readonly SoundBuffer buffer;

        public Sound() { }

        public Sound(SoundBuffer buffer)
        {
            this.buffer = buffer;
            sfSound_setBuffer(handle, buffer.Handle);
        }

        public SoundStatus Status => sfSound_getStatus(handle);

        public void Play() => sfSound_play(handle);
        public void Stop() => sfSound_stop(handle);

        [DllImport("csfml-audio")] private static extern IntPtr sfSound_create();
        [DllImport("csfml-audio")] private static extern void sfSound_setBuffer(IntPtr sound, IntPtr buffer);
        [DllImport("csfml-audio")] private static extern SoundStatus sfSound_getStatus(IntPtr sound);
        [DllImport("csfml-audio")] private static extern void sfSound_play(IntPtr sound);
        [DllImport("csfml-audio")] private static extern void sfSound_stop(IntPtr sound);
    }

    public class Music
    {
        private readonly IntPtr handle;

        public Music(string filename)
        {
            handle = LoadingFailedException.Check(sfMusic_createFromFile(filename), filename);
        }

        public bool Loop { get => sfMusic_getLoop(handle) != 0; set => sfMusic_setLoop(handle, value ? 1 : 0); }
        public SoundStatus Status => sfMusic_getStatus(handle);

        public void Play() => sfMusic_play(handle);
        public void Stop() => sfMusic_stop(handle);

        [DllImport("csfml-audio")] private static extern IntPtr sfMusic_createFromFile(string filename);
        [DllImport("csfml-audio")] private static extern int sfMusic_getLoop(IntPtr music);
        [DllImport("csfml-audio")] private static extern void sfMusic_setLoop(IntPtr music, int loop);
        [DllImport("csfml-audio")] private static extern SoundStatus sfMusic_getStatus(IntPtr music);
        [DllImport("csfml-audio")] private static extern void sfMusic_play(IntPtr music);
        [DllImport("csfml-audio")] private static extern void sfMusic_stop(IntPtr music);
    }
}
