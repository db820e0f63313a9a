// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): pointer-over-UI comes from the host.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_current;

        /// <summary>The enabled one in the scene (the last enabled, else the first found).</summary>
        public static EventSystem current
        {
            get
            {
                if (!s_current)
                {
                    s_current = Object.FindObjectOfType<EventSystem>();
                }
                return s_current;
            }
            set { s_current = value; }
        }

        private void OnEnable()
        {
            s_current = this;
        }

        private void OnDisable()
        {
            if (s_current == this)
            {
                s_current = null;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return EngineHost.PointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return EngineHost.PointerOverUI;
        }
    }
}
