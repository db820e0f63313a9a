// Stand-in for the VoxelBusters Native Plugins sharing: prints the sheet instead of showing it.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult
    {
        CLOSED,
        COMPLETED
    }

    public class ShareSheet
    {
        private Texture2D m_image;

        public string Text { get; set; }

        internal Texture2D Image
        {
            get { return m_image; }
        }

        public bool HasImage
        {
            get { return m_image != null; }
        }

        public void AttachImage(Texture2D texture)
        {
            m_image = texture;
        }
    }

    public class SocialShareSheet : ShareSheet
    {
    }

    public class Sharing
    {
        /// <summary>
        /// Always reports COMPLETED, whereas the plugin's sheet reports CLOSED when the user
        /// dismisses it.
        /// </summary>
        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            Debug.Log(string.Format("Share: \"{0}\" {1}", sheet.Text, sheet.HasImage ? "with image " + sheet.Image.width + "x" + sheet.Image.height : "without image"));
            if (onCompletion != null)
            {
                onCompletion(eShareResult.COMPLETED);
            }
        }
    }
}
