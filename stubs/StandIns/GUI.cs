// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle): each call records what it would draw, as a
// line of text for the host's `look`, and a button, tab or toggle answers the host's `click`, a text field its `type`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, MiddleCenter }

    public enum FontStyle { Normal, Bold }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public GUIStyleState normal = new();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            normal = new() { textColor = other.normal.textColor };
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new(), button = new(), textField = new();
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; } = new();

        /// <summary>The lines drawn by this frame's repaint.</summary>
        internal static readonly List<string> drawn = new();
        /// <summary>The label clicked in this frame, the how-manieth of that label it is, and the text typed.</summary>
        internal static string clicked, typed;
        internal static int clickedIndex;
        static readonly Dictionary<string, int> seen = new();
        static List<string> row = new();
        static int? font;
        internal static bool horizontal;

        internal static void Draw(string text, GUIStyle style = null)
        {
            row.Add(text);
            font ??= style?.fontSize;
            if (!horizontal) EndLine();
        }

        internal static void EndLine()
        {
            if (row.Count > 0) drawn.Add((font is int size ? $"font {size}: " : "") + string.Join(" | ", row));
            row = new();
            font = null;
        }

        /// <summary>Ends the input event, in which the click and typed text hold, before the repaint.</summary>
        internal static void Repaint()
        {
            clicked = typed = null;
            drawn.Clear();
            seen.Clear();
        }

        internal static bool Clicked(string label)
        {
            return label == clicked && (seen[label] = seen.GetValueOrDefault(label) + 1) == clickedIndex;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            // Runs the window function and returns clientRect unchanged; Unity's GUI.Window
            // returns where the window is after the user drags it.
            func(id);
            return clientRect;
        }

        public static void Label(Rect position, string text, GUIStyle style) => Draw(text, style);

        /// <summary>
        /// Does nothing here, where Unity's lets the user drag the window by this area.
        /// </summary>
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Draw(text, style);

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Draw($"[{text}]", style);
            return GUI.Clicked(text);
        }

        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            text = GUI.typed ?? text;
            GUI.Draw($"<{text}>", style);
            return text;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (GUI.Clicked(text)) value = !value;
            GUI.Draw((value ? "[x] " : "[ ] ") + text);
            return value;
        }

        /// <summary>
        /// xCount is ignored, and the texts are drawn as one line of tabs rather than a grid.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            var clicked = Array.IndexOf(texts, GUI.clicked);
            if (clicked >= 0) selected = clicked;
            GUI.Draw("tabs: " + string.Join(" | ", texts.Select((t, i) => i == selected ? $">{t}<" : t)));
            return selected;
        }

        /// <summary>
        /// Adds no gap, where Unity's leaves the given pixels of space.
        /// </summary>
        public static void Space(float pixels) { }

        public static void BeginHorizontal(params GUILayoutOption[] options) => GUI.horizontal = true;

        public static void EndHorizontal()
        {
            GUI.horizontal = false;
            GUI.EndLine();
        }

        /// <summary>
        /// Hands back the given position, as nothing scrolls here; Unity's returns the position
        /// after the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView() { }

        public static GUILayoutOption Width(float width) => new();

        public static GUILayoutOption Height(float height) => new();
    }
}
