// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI, GUILayout): records labels, buttons answer the host's click.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static int s_frame = -1;
        private static readonly List<string> s_drawnLabels = new List<string>();

        public static Color contentColor { get; set; }

        /// <summary>Texts of the labels and buttons drawn in the latest frame that drew any.</summary>
        public static List<string> DrawnLabels
        {
            get { return s_drawnLabels; }
        }

        internal static void Record(string text)
        {
            if (s_frame != Time.frameCount)
            {
                s_frame = Time.frameCount;
                s_drawnLabels.Clear();
            }
            s_drawnLabels.Add(text);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            GUI.Record(text);
        }

        /// <summary>True in the frame the host clicks this text (EngineHost.ClickedLabel).</summary>
        public static bool Button(string text)
        {
            GUI.Record(text);
            return EngineHost.ClickedLabel == text;
        }
    }
}
