// Plain stand-in for the Unity engine (UnityEngine): GUI, the immediate-mode controls recorded each frame (GUIControl) and answering the example's clicks and typing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum GUIControlKind
    {
        Label,
        Button,
        Toggle,
        TextField,
        Slider,
        Box,
        Window
    }

    public class GUIControl
    {
        public GUIControlKind kind;
        public Rect rect;
        public string text = string.Empty;
        public string style = string.Empty;
        public string texture = string.Empty;
        public float value;
        public bool focused;
        internal int ordinal;
        internal bool inWindow;
        internal float clipLeft, clipTop, clipRight, clipBottom;
        internal float minValue, maxValue;

        internal bool Visible(float x, float y)
        {
            return x >= rect.x && x < rect.x + rect.width && y >= rect.y && y < rect.y + rect.height
                && x >= clipLeft && x < clipRight && y >= clipTop && y < clipBottom;
        }

        public override string ToString()
        {
            string line = kind + " " + Number(rect.x) + "," + Number(rect.y) + " " + Number(rect.width) + "x" + Number(rect.height);
            if (text.Length > 0)
            {
                line += " \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
            }
            if (kind == GUIControlKind.Toggle)
            {
                line += value != 0f ? " on" : " off";
            }
            if (kind == GUIControlKind.Slider)
            {
                line += " value=" + Number(value) + " (" + Number(minValue) + ".." + Number(maxValue) + ")";
            }
            if (focused)
            {
                line += " focused";
            }
            if (style.Length > 0)
            {
                line += " style=" + style;
            }
            if (texture.Length > 0)
            {
                line += " texture=" + texture;
            }
            if (rect.x < clipLeft || rect.y < clipTop || rect.x + rect.width > clipRight || rect.y + rect.height > clipBottom)
            {
                line += " clipped";
            }
            return line;
        }

        static string Number(float f)
        {
            return f.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        // A group, area, scroll view or window: where its content starts on screen, its layout width and its clip.
        internal class Container
        {
            public float x, y, width;
            public float clipLeft, clipTop, clipRight, clipBottom;
            public bool inWindow;
            public List<LayoutEntry> open = new List<LayoutEntry> { new LayoutEntry { items = new List<LayoutEntry>() } };
        }

        // A GUILayout control, space, row (horizontal) or column (items set).
        internal class LayoutEntry
        {
            public float width, height;
            public bool stretch;
            public bool horizontal;
            public GUIControl control;
            public List<LayoutEntry> items;
        }

        class Answer
        {
            public GUIControlKind kind;
            public int ordinal;
            public float value;
        }

        static GUISkin current;
        static GUISkin defaultSkin;
        static List<GUIControl> frame = new List<GUIControl>();
        static readonly List<Container> containers = new List<Container>();
        static readonly int[] counts = new int[7];
        static readonly Queue<object> pending = new Queue<object>();
        static Answer answer;
        static int focus = -1;
        static string typed;
        static int typedField = -1;

        public static List<GUIControl> Controls { get; private set; } = new List<GUIControl>();

        public static GUISkin skin
        {
            get
            {
                if (current != null)
                {
                    return current;
                }
                if (defaultSkin == null)
                {
                    defaultSkin = new GUISkin();
                }
                return defaultSkin;
            }
            set
            {
                current = value;
            }
        }

        // Called by the engine before the OnGUI calls of a frame.
        public static void BeginFrame()
        {
            current = null;
            frame = new List<GUIControl>();
            Array.Clear(counts, 0, counts.Length);
            containers.Clear();
            containers.Add(new Container
            {
                width = Screen.width,
                clipLeft = float.MinValue,
                clipTop = float.MinValue,
                clipRight = float.MaxValue,
                clipBottom = float.MaxValue
            });
            answer = null;
            lock (pending)
            {
                while (pending.Count > 0)
                {
                    object next = pending.Peek();
                    if (next is Vector2)
                    {
                        if (answer != null)
                        {
                            // A second queued click stops the loop, so each frame answers at most
                            // one click. Anything queued after that click waits for a later frame.
                            break;
                        }
                        Resolve((Vector2)next);
                    }
                    else if (focus >= 0)
                    {
                        typed = (string)next;
                        typedField = focus;
                    }
                    pending.Dequeue();
                }
            }
        }

        // Called by the engine after the OnGUI calls: lays out what GUILayout stacked and publishes the frame's controls.
        public static void EndFrame()
        {
            while (containers.Count > 0)
            {
                Pop();
            }
            Controls = frame;
            answer = null;
            typed = null;
        }

        // The example's mouse click at a GUI point (top-left origin): answered in the next frame.
        public static void Click(float x, float y)
        {
            Input.SetMousePosition(x, Screen.height - y);
            lock (pending)
            {
                pending.Enqueue(new Vector2(x, y));
            }
        }

        // The example's typing: the focused text field returns text in the next frame (the script's assignment keeps it).
        public static void Type(string text)
        {
            lock (pending)
            {
                pending.Enqueue(text ?? string.Empty);
            }
        }

        // The topmost control under the point in the last frame: windows and what they hold above the rest, else the last drawn.
        // Labels and boxes let the click through; a window's own area stops it.
        static void Resolve(Vector2 point)
        {
            GUIControl hit = null;
            bool stopped = false;
            for (int pass = 0; pass < 2 && hit == null && !stopped; pass++)
            {
                for (int i = Controls.Count - 1; i >= 0; i--)
                {
                    GUIControl c = Controls[i];
                    if (c.inWindow != (pass == 0) || !c.Visible(point.x, point.y))
                    {
                        continue;
                    }
                    if (c.kind == GUIControlKind.Window)
                    {
                        stopped = true;
                        break;
                    }
                    if (c.kind == GUIControlKind.Button || c.kind == GUIControlKind.Toggle
                        || c.kind == GUIControlKind.TextField || c.kind == GUIControlKind.Slider)
                    {
                        hit = c;
                        break;
                    }
                }
            }
            focus = hit != null && hit.kind == GUIControlKind.TextField ? hit.ordinal : -1;
            if (hit == null)
            {
                return;
            }
            answer = new Answer { kind = hit.kind, ordinal = hit.ordinal };
            if (hit.kind == GUIControlKind.Slider)
            {
                float t = hit.rect.width > 0f ? (point.x - hit.rect.x) / hit.rect.width : 0f;
                t = Math.Max(0f, Math.Min(1f, t));
                answer.value = hit.minValue + t * (hit.maxValue - hit.minValue);
            }
        }

        public static void Label(Rect position, string text)
        {
            Label(position, text, skin.label);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Place(Content(NewControl(GUIControlKind.Label, style), text, null, style, false), position);
        }

        public static void Label(Rect position, Texture2D image)
        {
            Place(Content(NewControl(GUIControlKind.Label, skin.label), null, image, skin.label, false), position);
        }

        public static void Box(Rect position, string text)
        {
            Place(Content(NewControl(GUIControlKind.Box, skin.box), text, null, skin.box, false), position);
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, skin.button);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // Nothing is drawn: the button is only recorded. It returns true only in the frame
            // whose resolved click matched its kind and ordinal, whereas Unity reacts to the mouse
            // events that OnGUI receives.
            GUIControl c = NewControl(GUIControlKind.Button, style);
            Place(Content(c, text, null, style, false), position);
            float unused;
            return Answered(c, out unused);
        }

        public static void BeginGroup(Rect position)
        {
            Rect visible = ToScreen(position);
            Push(visible.x, visible.y, position.width, visible, false);
        }

        public static void EndGroup()
        {
            PopInner();
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Rect visible = ToScreen(position);
            Push(visible.x - scrollPosition.x - viewRect.x, visible.y - scrollPosition.y - viewRect.y, viewRect.width, visible, false);
            // The scroll position always comes back unchanged and no scrollbars are recorded,
            // unlike Unity, which returns the position as moved by the scrollbars or the mouse
            // wheel.
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            PopInner();
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            GUIControl c = NewControl(GUIControlKind.Window, skin.window);
            c.inWindow = true;
            c.clipLeft = c.clipTop = float.MinValue;
            c.clipRight = c.clipBottom = float.MaxValue;
            Content(c, text, null, skin.window, false);
            c.rect = clientRect;
            int depth = containers.Count;
            Push(clientRect.x, clientRect.y, clientRect.width, clientRect, true);
            try
            {
                func(id);
            }
            finally
            {
                while (containers.Count > depth)
                {
                    Pop();
                }
            }
            return clientRect;
        }

        internal static Container Top
        {
            get { return containers[containers.Count - 1]; }
        }

        // A container whose content starts at x,y on screen, lays out in width and shows only what lies in visible (screen);
        // a window stands above everything, the others inside the container around them.
        internal static void Push(float x, float y, float width, Rect visible, bool window)
        {
            Container outer = Top;
            Container inner = new Container
            {
                x = x,
                y = y,
                width = width,
                clipLeft = visible.x,
                clipTop = visible.y,
                clipRight = visible.x + visible.width,
                clipBottom = visible.y + visible.height,
                inWindow = window || outer.inWindow
            };
            if (!window)
            {
                inner.clipLeft = Math.Max(outer.clipLeft, inner.clipLeft);
                inner.clipTop = Math.Max(outer.clipTop, inner.clipTop);
                inner.clipRight = Math.Min(outer.clipRight, inner.clipRight);
                inner.clipBottom = Math.Min(outer.clipBottom, inner.clipBottom);
            }
            containers.Add(inner);
        }

        internal static Rect ToScreen(Rect local)
        {
            Container k = Top;
            return new Rect(k.x + local.x, k.y + local.y, local.width, local.height);
        }

        internal static void PopInner()
        {
            if (containers.Count > 1)
            {
                Pop();
            }
        }

        static void Pop()
        {
            Container c = Top;
            containers.RemoveAt(containers.Count - 1);
            LayoutEntry root = c.open[0];
            Measure(root);
            Arrange(root, c.x, c.y, c.width);
        }

        internal static GUIControl NewControl(GUIControlKind kind, GUIStyle style)
        {
            Container k = Top;
            GUIControl c = new GUIControl
            {
                kind = kind,
                ordinal = counts[(int)kind]++,
                style = style != null ? style.name ?? string.Empty : string.Empty,
                inWindow = k.inWindow,
                clipLeft = k.clipLeft,
                clipTop = k.clipTop,
                clipRight = k.clipRight,
                clipBottom = k.clipBottom
            };
            frame.Add(c);
            return c;
        }

        // The content as drawn: the text, the image, else the style's background for the state shown.
        internal static GUIControl Content(GUIControl c, string text, Texture2D image, GUIStyle style, bool on)
        {
            c.text = text ?? string.Empty;
            Texture2D shown = image;
            if (shown == null && c.text.Length == 0 && style != null)
            {
                shown = on && style.onNormal.background != null ? style.onNormal.background : style.normal.background;
            }
            c.texture = shown != null ? shown.name ?? string.Empty : string.Empty;
            return c;
        }

        static void Place(GUIControl c, Rect position)
        {
            c.rect = ToScreen(position);
        }

        internal static bool Answered(GUIControl c, out float value)
        {
            value = 0f;
            if (answer == null || answer.kind != c.kind || answer.ordinal != c.ordinal)
            {
                return false;
            }
            value = answer.value;
            return true;
        }

        internal static string Edited(GUIControl c, string text, int maxLength)
        {
            c.focused = c.ordinal == focus;
            if (typed != null && c.ordinal == typedField)
            {
                text = maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
                typed = null;
            }
            return text ?? string.Empty;
        }

        // GUILayout: a control, space or group joins the open row or column of the innermost container.
        internal static void Add(LayoutEntry entry)
        {
            List<LayoutEntry> open = Top.open;
            open[open.Count - 1].items.Add(entry);
            if (entry.items != null)
            {
                open.Add(entry);
            }
        }

        internal static bool Horizontal
        {
            get
            {
                List<LayoutEntry> open = Top.open;
                return open[open.Count - 1].horizontal;
            }
        }

        internal static void EndLayoutGroup()
        {
            List<LayoutEntry> open = Top.open;
            if (open.Count > 1)
            {
                open.RemoveAt(open.Count - 1);
            }
        }

        internal static void AddControl(GUIControl c, Texture2D image, GUIStyle style)
        {
            float width, height;
            if (image != null)
            {
                width = image.width;
                height = image.height;
            }
            else
            {
                // Sizes are estimated from character counts and the font size: half the font size
                // per character and the font size plus six per line, or 8 by 20 when no size is
                // set. Unity instead measures the content with the style's font, padding and
                // margins.
                float charWidth = style.fontSize > 0 ? style.fontSize / 2f : 8f;
                float lineHeight = style.fontSize > 0 ? style.fontSize + 6f : 20f;
                string[] lines = c.text.Split('\n');
                int longest = 0;
                foreach (string line in lines)
                {
                    longest = Math.Max(longest, line.TrimEnd('\r').Length);
                }
                width = longest * charWidth + 8f;
                height = lines.Length * lineHeight;
            }
            if (c.kind == GUIControlKind.Toggle)
            {
                width += 16f;
            }
            if (c.kind == GUIControlKind.Slider)
            {
                width = 40f;
                height = 20f;
            }
            if (style.fixedWidth > 0f)
            {
                width = style.fixedWidth;
            }
            if (style.fixedHeight > 0f)
            {
                height = style.fixedHeight;
            }
            Add(new LayoutEntry { control = c, width = width, height = height, stretch = style.stretchWidth && style.fixedWidth <= 0f });
        }

        static void Measure(LayoutEntry e)
        {
            if (e.items == null)
            {
                return;
            }
            float width = 0f, height = 0f;
            foreach (LayoutEntry item in e.items)
            {
                Measure(item);
                if (e.horizontal)
                {
                    width += item.width;
                    height = Math.Max(height, item.height);
                }
                else
                {
                    width = Math.Max(width, item.width);
                    height += item.height;
                }
            }
            e.width = width;
            e.height = height;
        }

        // A row gives its spare width to its stretching entries (flexible spaces among them); a column gives its width to them.
        static void Arrange(LayoutEntry e, float x, float y, float width)
        {
            if (e.control != null)
            {
                e.control.rect = new Rect(x, y, width, e.height);
                return;
            }
            if (e.items == null)
            {
                return;
            }
            if (e.horizontal)
            {
                int stretching = e.items.FindAll(i => i.stretch).Count;
                float extra = stretching > 0 && width > e.width ? (width - e.width) / stretching : 0f;
                foreach (LayoutEntry item in e.items)
                {
                    float w = item.width + (item.stretch ? extra : 0f);
                    Arrange(item, x, y, w);
                    x += w;
                }
            }
            else
            {
                foreach (LayoutEntry item in e.items)
                {
                    Arrange(item, x, y, item.stretch ? Math.Max(width, item.width) : item.width);
                    y += item.height;
                }
            }
        }
    }
}
