// Plain stand-in for the Unity engine (UnityEngine): GUISkin, GUIStyle, GUIStyleState and TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;

        internal GUIStyleState Copy()
        {
            return new GUIStyleState { background = background, textColor = textColor };
        }
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth = true;
        public int fontSize;
        public TextAnchor alignment;
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            fontSize = other.fontSize;
            alignment = other.alignment;
            font = other.font;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
        }
    }

    /// <summary>
    /// Derives straight from Object here, while Unity's GUISkin derives from ScriptableObject.
    /// </summary>
    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle[] customStyles = new GUIStyle[0];
    }
}
