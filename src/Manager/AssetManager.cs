/*
 * Keeps one shared set of loaded fonts, textures, sounds and music, reached through Instance,
 * which creates it on first use. Initialize must run before anything reads a dictionary. It lists
 * each subfolder of assets under the program's base directory, not the working directory, and keys
 * every file by its name without the extension, so assets/textures/laser.png becomes
 * Textures["laser"].
 */
using System;
using System.Collections.Generic;
using System.IO;
using SFML.Audio;
using SFML.Graphics;

namespace Manager
{
        /// <summary>
        /// Loads every asset once from the assets folder next to the program, each under its file
        /// name without the extension: fonts/*.ttf, textures/*.png, sounds/*.wav and music/*.wav.
        /// </summary>
        public class AssetManager
        {
                public Dictionary<string, Font> Fonts = new Dictionary<string, Font>();
                public Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
                /// <summary>
                /// One Sound a key over its own SoundBuffer, shared by everything that plays it.
                /// </summary>
                public Dictionary<string, Sound> Sounds = new Dictionary<string, Sound>();
                public Dictionary<string, Music> Music = new Dictionary<string, Music>();

                static AssetManager? instance;

                AssetManager() { }

                public static AssetManager Instance
                {
                        get
                        {
                                if (instance is null)
                                {
                                        instance = new AssetManager();
                                }

                                return instance;
                        }
                }

                public void Initialize()
                {
                        // A non-empty Fonts marks a finished load, so later calls return at once.
                        // With no font files, a later call loads every folder again and replaces
                        // each entry with a new object.
                        if (Fonts.Count > 0) return;

                        // Two files that differ only in extension share a key, and whichever one
                        // GetFiles lists last wins.
                        foreach (string file in Files("fonts"))
                                Fonts[Key(file)] = new Font(file);
                        foreach (string file in Files("textures"))
                                Textures[Key(file)] = new Texture(file);
                        foreach (string file in Files("sounds"))
                                Sounds[Key(file)] = new Sound(new SoundBuffer(file));
                        foreach (string file in Files("music"))
                        {
                                Music[Key(file)] = new Music(file);
                                Music[Key(file)].Loop = true;
                        }
                }

                private static string[] Files(string folder)
                {
                        // A missing folder makes Directory.GetFiles throw, which stops Initialize
                        // partway through.
                        return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "assets", folder));
                }

                private static string Key(string file)
                {
                        return Path.GetFileNameWithoutExtension(file);
                }
        }
}
