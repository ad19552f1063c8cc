using System;
using System.Collections.Generic;
using SFML.Window;
using SFML.Graphics;
using SFML.System;

namespace Manager
{
        /// <summary>
        /// Class for managing the keys that needs to be checked on the game. and the key pressed state.
        /// </summary>
        public class KeyboardManager
        {
                /// <summary>
                /// Only these keys are tracked. Events for other keys are ignored, and querying any
                /// other key throws KeyNotFoundException.
                /// </summary>
                List<Keyboard.Key> availableKeys = new List<Keyboard.Key>(2) { Keyboard.Key.Escape, Keyboard.Key.R };
                Dictionary<Keyboard.Key, bool> keysPressed = new Dictionary<Keyboard.Key, bool>();
                Dictionary<Keyboard.Key, bool> keysUpThisFrame = new Dictionary<Keyboard.Key, bool>();
                Dictionary<Keyboard.Key, bool> keysDownThisFrame = new Dictionary<Keyboard.Key, bool>();
                
                /// <summary>
                /// Created on first access to Instance. The private constructor keeps this the only
                /// instance.
                /// </summary>
                static KeyboardManager? instance;

                KeyboardManager() { }

                public static KeyboardManager Instance
                {
                        get
                        {
                                if (instance is null)
                                {
                                        instance = new KeyboardManager();
                                }

                                return instance;
                        }
                }                

                /// <summary>
                /// Initializes the Keyboard Manager listening to the events for the window passed and initializing the dictionaries state. 
                /// </summary>
                /// <param name="window"></param>
                public void Initialize(RenderWindow window)
                {
                        // Initialize must run before any GetKey* call, because the dictionaries
                        // are empty until the loop below fills them.
                        window.KeyPressed += OnKeyPressed;
                        window.KeyReleased += OnKeyReleased;

                        foreach (Keyboard.Key key in availableKeys)
                        {
                                keysUpThisFrame[key] = false;
                                keysDownThisFrame[key] = false;
                                keysPressed[key] = false;
                        }
                }

                private void OnKeyPressed(object? sender, KeyEventArgs e)
                {
                        if (!availableKeys.Contains(e.Code)) return;
                        // Key repeat sends KeyPressed again while a key is held. This guard sets
                        // the down flag only once per physical press.
                        if (keysPressed[e.Code]) return;

                        keysDownThisFrame[e.Code] = true;
                        keysPressed[e.Code] = true;
                }

                private void OnKeyReleased(object? sender, KeyEventArgs e)
                {
                        if (!availableKeys.Contains(e.Code)) return;
                        // A release with no recorded press is ignored, so no up flag appears
                        // without a matching down.
                        if (!keysPressed[e.Code]) return;

                        keysUpThisFrame[e.Code] = true;
                        keysPressed[e.Code] = false;
                }

                /// <summary>
                /// Returns if the key just got pressed current frame.
                /// </summary>
                /// <param name="key"></param>
                /// <returns></returns>
                public bool GetKeyDown(Keyboard.Key key)
                {
                        // True from the press event until the next Update call.
                        return keysDownThisFrame[key];
                }

                /// <summary>
                /// Returns if the key is still pressed down from the last frame.
                /// </summary>
                /// <param name="key"></param>
                /// <returns></returns>
                public bool GetKeyPressed(Keyboard.Key key)
                {
                        return keysPressed[key];
                }

                /// <summary>
                /// Returns if the key was released in the current frame.
                /// </summary>
                /// <param name="key"></param>
                /// <returns></returns>
                public bool GetKeyUp(Keyboard.Key key)
                {
                        return keysUpThisFrame[key];
                }

                /// <summary>
                /// Update the dictionaries key state if someone was released or pressed last frame.
                /// </summary>
                /// <param name="deltaTime"></param>
                public void Update(float deltaTime)
                {
                        // Flags set by the event handlers stay true until this runs. It must be
                        // called once per frame, after all of that frame's GetKeyDown and GetKeyUp
                        // reads, or presses and releases are lost or seen twice.
                        foreach (var item in keysUpThisFrame)
                        {
                                keysUpThisFrame[item.Key] = false;
                        }

                        foreach (var item in keysDownThisFrame)
                        {
                                keysDownThisFrame[item.Key] = false;
                        }
                }
        }
}
