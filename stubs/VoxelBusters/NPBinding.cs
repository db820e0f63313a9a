// Stand-in for the VoxelBusters Native Plugins: the NPBinding entry point and the namespaces the scripts import.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        private static string m_folder;
        private static GameServices m_gameServices;
        private static Billing m_billing;
        private static Sharing m_sharing;
        private static NativeUI m_ui;

        public static GameServices GameServices
        {
            get { Sync(); return m_gameServices; }
        }

        public static Billing Billing
        {
            get { Sync(); return m_billing; }
        }

        public static Sharing Sharing
        {
            get { Sync(); return m_sharing; }
        }

        public static NativeUI UI
        {
            get { Sync(); return m_ui; }
        }

        // A new data folder is a new device: the services start over.
        private static void Sync()
        {
            string folder = EngineHost.DataFolder ?? string.Empty;
            if (m_gameServices != null && folder == m_folder)
            {
                return;
            }
            m_folder = folder;
            m_gameServices = new GameServices();
            m_billing = new Billing();
            m_sharing = new Sharing();
            m_ui = new NativeUI();
        }
    }

    public class NativeUI
    {
        /// <summary>
        /// Empty here; in the plugin it anchors iPad popovers at the last touch.
        /// </summary>
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }
}

namespace VoxelBusters.NativePlugins.Internal
{
    internal class Placeholder
    {
    }
}

namespace VoxelBusters.Utility
{
    internal class Placeholder
    {
    }
}

namespace VoxelBusters.EssentialKit
{
    internal class Placeholder
    {
    }
}
