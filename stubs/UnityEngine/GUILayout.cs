// Plain stand-in for the Unity engine (UnityEngine): GUILayout, the controls that stack in rows and columns inside their area or group.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text)
        {
            Label(text, GUI.skin.label);
        }

        public static void Label(string text, GUIStyle style)
        {
            GUI.AddControl(GUI.Content(GUI.NewControl(GUIControlKind.Label, style), text, null, style, false), null, style);
        }

        public static void Label(Texture2D image)
        {
            GUIStyle style = GUI.skin.label;
            GUI.AddControl(GUI.Content(GUI.NewControl(GUIControlKind.Label, style), null, image, style, false), image, style);
        }

        public static bool Button(string text, GUIStyle style)
        {
            GUIControl c = GUI.NewControl(GUIControlKind.Button, style);
            GUI.AddControl(GUI.Content(c, text, null, style, false), null, style);
            float unused;
            return GUI.Answered(c, out unused);
        }

        public static bool Toggle(bool value, string text)
        {
            return Toggle(value, text, GUI.skin.toggle);
        }

        public static bool Toggle(bool value, string text, GUIStyle style)
        {
            GUIControl c = GUI.NewControl(GUIControlKind.Toggle, style);
            float unused;
            if (GUI.Answered(c, out unused))
            {
                value = !value;
            }
            c.value = value ? 1f : 0f;
            GUI.AddControl(GUI.Content(c, text, null, style, value), null, style);
            return value;
        }

        public static string TextField(string text, int maxLength, GUIStyle style)
        {
            GUIControl c = GUI.NewControl(GUIControlKind.TextField, style);
            text = GUI.Edited(c, text, maxLength);
            GUI.AddControl(GUI.Content(c, text, null, style, false), null, style);
            return text;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            GUIStyle style = GUI.skin.horizontalSlider;
            GUIControl c = GUI.NewControl(GUIControlKind.Slider, style);
            float clicked;
            if (GUI.Answered(c, out clicked))
            {
                value = clicked;
            }
            c.value = value;
            c.minValue = leftValue;
            c.maxValue = rightValue;
            GUI.AddControl(GUI.Content(c, null, null, style, false), null, style);
            return value;
        }

        public static void Space(float pixels)
        {
            bool row = GUI.Horizontal;
            GUI.Add(new GUI.LayoutEntry { width = row ? pixels : 0f, height = row ? 0f : pixels });
        }

        // Takes the spare width of a row (shared with the row's stretching controls); nothing in a column.
        public static void FlexibleSpace()
        {
            // In a column this stub adds an entry that takes no space, whereas Unity's
            // FlexibleSpace inside a vertical group takes the spare height.
            GUI.Add(new GUI.LayoutEntry { stretch = GUI.Horizontal });
        }

        public static void BeginHorizontal()
        {
            GUI.Add(new GUI.LayoutEntry { horizontal = true, stretch = true, items = new List<GUI.LayoutEntry>() });
        }

        public static void EndHorizontal()
        {
            GUI.EndLayoutGroup();
        }

        public static void BeginVertical()
        {
            GUI.Add(new GUI.LayoutEntry { stretch = true, items = new List<GUI.LayoutEntry>() });
        }

        public static void EndVertical()
        {
            GUI.EndLayoutGroup();
        }

        public static void BeginArea(Rect screenRect)
        {
            GUI.BeginGroup(screenRect);
        }

        public static void EndArea()
        {
            GUI.EndGroup();
        }
    }
}
