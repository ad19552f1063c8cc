// Replacement for SFML.Net's SFML.Graphics, written for this game from its callers and CSFML's
// headers: only the members that the game uses, handing the work on to CSFML 2.5.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using SFML.System;
using SFML.Window;

namespace SFML.Graphics
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(Color color) : this(color.R, color.G, color.B, color.A) { }

        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Green = new Color(0, 255, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FloatRect
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;

        public FloatRect(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public bool Intersects(FloatRect rectangle) => sfFloatRect_intersects(this, rectangle, IntPtr.Zero) != 0;

        [DllImport("csfml-graphics")] private static extern int sfFloatRect_intersects(in FloatRect rect1, in FloatRect rect2, IntPtr intersection);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IntRect
    {
        public int Left;
        public int Top;
        public int Width;
        public int Height;

        public IntRect(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }

    public class Texture
    {
        internal readonly IntPtr Handle;

        public Texture(string filename)
        {
            Handle = LoadingFailedException.Check(sfTexture_createFromFile(filename, IntPtr.Zero), filename);
        }

        public Vector2u Size => sfTexture_getSize(Handle);

        [DllImport("csfml-graphics")] private static extern IntPtr sfTexture_createFromFile(string filename, IntPtr area);
        [DllImport("csfml-graphics")] private static extern Vector2u sfTexture_getSize(IntPtr texture);
    }

    public class Font
    {
        internal readonly IntPtr Handle;

        public Font(string filename)
        {
            Handle = LoadingFailedException.Check(sfFont_createFromFile(filename), filename);
        }

        [DllImport("csfml-graphics")] private static extern IntPtr sfFont_createFromFile(string filename);
    }

    /// <summary>
    /// A view that the window draws through. The default view belongs to the window.
    /// </summary>
    public class View
    {
        internal readonly IntPtr Handle;

        public View() : this(sfView_create()) { }

        internal View(IntPtr handle)
        {
            Handle = handle;
        }

        public Vector2f Center { get => sfView_getCenter(Handle); set => sfView_setCenter(Handle, value); }
        public Vector2f Size { get => sfView_getSize(Handle); set => sfView_setSize(Handle, value); }
        public FloatRect Viewport { get => sfView_getViewport(Handle); set => sfView_setViewport(Handle, value); }

        [DllImport("csfml-graphics")] private static extern IntPtr sfView_create();
        [DllImport("csfml-graphics")] private static extern Vector2f sfView_getCenter(IntPtr view);
        [DllImport("csfml-graphics")] private static extern void sfView_setCenter(IntPtr view, Vector2f center);
        [DllImport("csfml-graphics")] private static extern Vector2f sfView_getSize(IntPtr view);
        [DllImport("csfml-graphics")] private static extern void sfView_setSize(IntPtr view, Vector2f size);
        [DllImport("csfml-graphics")] private static extern FloatRect sfView_getViewport(IntPtr view);
        [DllImport("csfml-graphics")] private static extern void sfView_setViewport(IntPtr view, FloatRect viewport);
    }

    /// <summary>
    /// A CSFML drawable (sprite, text or shape). CSFML gives each kind the same functions under
    /// its own prefix, sf{Kind}_, so they are looked up by name.
    /// </summary>
    public abstract unsafe class Transformable
    {
        private static readonly IntPtr library = NativeLibrary.Load("csfml-graphics", typeof(Transformable).Assembly, null);
        private static readonly Dictionary<string, IntPtr> functions = new Dictionary<string, IntPtr>();

        private readonly string kind;
        internal readonly IntPtr Handle;

        protected Transformable(string kind)
        {
            this.kind = kind;
            Handle = ((delegate* unmanaged<IntPtr>)Function("sf" + kind + "_create"))();
        }

        ~Transformable() => ((delegate* unmanaged<IntPtr, void>)Function("sf" + kind + "_destroy"))(Handle);

        protected static IntPtr Function(string name)
        {
            lock (functions)
            {
                if (!functions.TryGetValue(name, out IntPtr function))
                    functions[name] = function = NativeLibrary.GetExport(library, name);
                return function;
            }
        }

        protected T Get<T>(string property) where T : unmanaged => ((delegate* unmanaged<IntPtr, T>)Function("sf" + kind + "_get" + property))(Handle);

        protected void Set<T>(string property, T value) where T : unmanaged => ((delegate* unmanaged<IntPtr, T, void>)Function("sf" + kind + "_set" + property))(Handle, value);

        internal void Draw(IntPtr window) => ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, void>)Function("sfRenderWindow_draw" + kind))(window, Handle, IntPtr.Zero);

        public Vector2f Position { get => Get<Vector2f>("Position"); set => Set("Position", value); }
        public float Rotation { get => Get<float>("Rotation"); set => Set("Rotation", value); }
        public Vector2f Scale { get => Get<Vector2f>("Scale"); set => Set("Scale", value); }
        public Vector2f Origin { get => Get<Vector2f>("Origin"); set => Set("Origin", value); }

        public FloatRect GetGlobalBounds() => Get<FloatRect>("GlobalBounds");
    }

    public unsafe class Sprite : Transformable
    {
        private Texture texture;

        public Sprite() : base("Sprite") { }

        /// <summary>
        /// Passes resetRect = 1, so every new texture also resets TextureRect to the texture's full
        /// size, and a null texture throws; SFML.Net passes false, which keeps the current rect
        /// once the sprite has one, and accepts null.
        /// </summary>
        public Texture Texture
        {
            get => texture;
            set
            {
                texture = value;
                ((delegate* unmanaged<IntPtr, IntPtr, int, void>)Function("sfSprite_setTexture"))(Handle, value.Handle, 1);
            }
        }

        public IntRect TextureRect { get => Get<IntRect>("TextureRect"); set => Set("TextureRect", value); }
    }

    public class Text : Transformable
    {
        private string displayedString = "";
        private Font font;

        public Text() : base("Text") { }

        public unsafe string DisplayedString
        {
            get => displayedString;
            set
            {
                displayedString = value;
                fixed (byte* utf32 = Encoding.UTF32.GetBytes(value + "\0"))
                    Set("UnicodeString", (IntPtr)utf32);
            }
        }

        public Font Font
        {
            get => font;
            set
            {
                font = value;
                Set("Font", value.Handle);
            }
        }

        public uint CharacterSize { get => Get<uint>("CharacterSize"); set => Set("CharacterSize", value); }
        public Color FillColor { get => Get<Color>("FillColor"); set => Set("FillColor", value); }
        public Color OutlineColor { get => Get<Color>("OutlineColor"); set => Set("OutlineColor", value); }
        public float OutlineThickness { get => Get<float>("OutlineThickness"); set => Set("OutlineThickness", value); }
    }

    public abstract class Shape : Transformable
    {
        protected Shape(string kind) : base(kind) { }

        public Color FillColor { get => Get<Color>("FillColor"); set => Set("FillColor", value); }
        public Color OutlineColor { get => Get<Color>("OutlineColor"); set => Set("OutlineColor", value); }
        public float OutlineThickness { get => Get<float>("OutlineThickness"); set => Set("OutlineThickness", value); }
    }

    public class RectangleShape : Shape
    {
        public RectangleShape() : base("RectangleShape") { }

        public Vector2f Size { get => Get<Vector2f>("Size"); set => Set("Size", value); }
    }

    public class CircleShape : Shape
    {
        public CircleShape() : base("CircleShape") { }

        public float Radius { get => Get<float>("Radius"); set => Set("Radius", value); }
    }

    public class RenderWindow
    {
        internal readonly IntPtr Handle;

        public event EventHandler Closed;
        public event EventHandler<SizeEventArgs> Resized;
        public event EventHandler<KeyEventArgs> KeyPressed;
        public event EventHandler<KeyEventArgs> KeyReleased;

        public RenderWindow(VideoMode mode, string title, Styles style)
        {
            Handle = sfRenderWindow_create(mode, title, (uint)style, IntPtr.Zero);
        }

        public bool IsOpen => sfRenderWindow_isOpen(Handle) != 0;
        public Vector2u Size => sfRenderWindow_getSize(Handle);
        /// <summary>
        /// Wraps the window's own default view instead of a copy, so setting Center, Size or
        /// Viewport on it changes the window's default view; SFML.Net's DefaultView returns a copy.
        /// </summary>
        public View DefaultView => new View(sfRenderWindow_getDefaultView(Handle));

        public void Close() => sfRenderWindow_close(Handle);
        public void SetFramerateLimit(uint limit) => sfRenderWindow_setFramerateLimit(Handle, limit);
        public void SetVerticalSyncEnabled(bool enabled) => sfRenderWindow_setVerticalSyncEnabled(Handle, enabled ? 1 : 0);
        public void Clear() => sfRenderWindow_clear(Handle, Color.Black);
        public void Draw(Transformable drawable) => drawable.Draw(Handle);
        public void Display() => sfRenderWindow_display(Handle);

        /// <summary>
        /// Also clips drawing to the view's viewport, as OpenGL's own clipping should: Mesa's
        /// llvmpipe (Debian 12, arm64) lets large shapes spill past it, over the other views.
        /// </summary>
        public void SetView(View view)
        {
            // The scissor test stays enabled after this call, so later draws, and Clear as well
            // because glClear obeys the scissor, reach only this viewport until the next SetView;
            // SFML.Net's SetView leaves OpenGL's scissor alone. OpenGL counts y from the bottom:
            // in a 720-high window, a viewport with top 360 and height 360 gets y = 720 - 360 -
            // 360 = 0.
            sfRenderWindow_setView(Handle, view.Handle);
            IntRect viewport = sfRenderWindow_getViewport(Handle, view.Handle);
            sfRenderWindow_setActive(Handle, 1);
            glEnable(GL_SCISSOR_TEST);
            glScissor(viewport.Left, (int)Size.Y - viewport.Top - viewport.Height, viewport.Width, viewport.Height);
        }

        /// <summary>
        /// Raises the events that the game listens to for every event waiting in CSFML's queue.
        /// </summary>
        public unsafe void DispatchEvents()
        {
            // An sfEvent is its type followed by at most five 4-byte fields.
            int* e = stackalloc int[8];
            // Only closed, resized, key-pressed and key-released events are raised here; any other
            // type is taken off the queue and dropped, whereas SFML.Net's DispatchEvents raises
            // its matching event for other types too.
            while (sfRenderWindow_pollEvent(Handle, e) != 0)
            {
                switch (e[0])
                {
                    case 0: Closed?.Invoke(this, EventArgs.Empty); break;
                    case 1: Resized?.Invoke(this, new SizeEventArgs((uint)e[1], (uint)e[2])); break;
                    case 5: KeyPressed?.Invoke(this, new KeyEventArgs((Keyboard.Key)e[1])); break;
                    case 6: KeyReleased?.Invoke(this, new KeyEventArgs((Keyboard.Key)e[1])); break;
                }
            }
        }

        [DllImport("csfml-graphics")] private static extern IntPtr sfRenderWindow_create(VideoMode mode, string title, uint style, IntPtr settings);
        [DllImport("csfml-graphics")] private static extern int sfRenderWindow_isOpen(IntPtr window);
        [DllImport("csfml-graphics")] private static extern Vector2u sfRenderWindow_getSize(IntPtr window);
        [DllImport("csfml-graphics")] private static extern IntPtr sfRenderWindow_getDefaultView(IntPtr window);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_close(IntPtr window);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_setFramerateLimit(IntPtr window, uint limit);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_setVerticalSyncEnabled(IntPtr window, int enabled);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_clear(IntPtr window, Color color);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_display(IntPtr window);
        [DllImport("csfml-graphics")] private static extern void sfRenderWindow_setView(IntPtr window, IntPtr view);
        [DllImport("csfml-graphics")] private static extern IntRect sfRenderWindow_getViewport(IntPtr window, IntPtr view);
        [DllImport("csfml-graphics")] private static extern int sfRenderWindow_setActive(IntPtr window, int active);

        private const uint GL_SCISSOR_TEST = 0x0C11;
        [DllImport("libGL.so.1")] private static extern void glEnable(uint capability);
        [DllImport("libGL.so.1")] private static extern void glScissor(int x, int y, int width, int height);
        [DllImport("csfml-graphics")] private static extern unsafe int sfRenderWindow_pollEvent(IntPtr window, int* e);
    }
}
