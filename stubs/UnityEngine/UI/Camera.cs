// Stand-in for the Unity engine's cameras (UnityEngine.Camera, Gizmos): plain projection, rendering only clears the target.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
        [SerializeField] private RenderTexture m_TargetTexture;

        #region Properties
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        private int TargetWidth { get { return m_TargetTexture ? m_TargetTexture.width : Screen.width; } }
        private int TargetHeight { get { return m_TargetTexture ? m_TargetTexture.height : Screen.height; } }
        public int pixelWidth { get { return (int)(TargetWidth * m_Rect.width); } }
        public int pixelHeight { get { return (int)(TargetHeight * m_Rect.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }
        #endregion

        #region Projection
        private float HalfHeight(float depth)
        {
            return m_Orthographic ? m_OrthographicSize : depth * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(p.z);
            float vx = hh == 0f ? 0f : p.x / (hh * aspect);
            float vy = hh == 0f ? 0f : p.y / hh;
            return new Vector3(m_Rect.x * TargetWidth + (vx + 1f) * 0.5f * pixelWidth,
                m_Rect.y * TargetHeight + (vy + 1f) * 0.5f * pixelHeight, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = (position.x - m_Rect.x * TargetWidth) / pixelWidth * 2f - 1f;
            float vy = (position.y - m_Rect.y * TargetHeight) / pixelHeight * 2f - 1f;
            float hh = HalfHeight(1f);
            Vector3 local = new Vector3(vx * hh * aspect, vy * hh, 1f);
            if (m_Orthographic)
            {
                Vector3 origin = new Vector3(local.x, local.y, m_NearClipPlane);
                return new Ray(transform.position + transform.rotation * origin, transform.rotation * Vector3.forward);
            }
            return new Ray(transform.position + transform.rotation * (local * m_NearClipPlane), transform.rotation * local.normalized);
        }
        #endregion

        #region Rendering
        /// <summary>Clears the target to the background colour, then passes it through the OnRenderImage effects on this object.</summary>
        public void Render()
        {
            List<KeyValuePair<MonoBehaviour, MethodInfo>> effects = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindEffect(b.GetType());
                if (m != null && b.enabled)
                {
                    effects.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(b, m));
                }
            }
            RenderTexture image = effects.Count == 0 ? m_TargetTexture : new RenderTexture(TargetWidth, TargetHeight, 24);
            if (image)
            {
                int x0 = (int)(m_Rect.x * image.width), y0 = (int)(m_Rect.y * image.height);
                Color32 fill = m_BackgroundColor;
                for (int y = y0; y < y0 + pixelHeight && y < image.height; y++)
                {
                    for (int x = x0; x < x0 + pixelWidth && x < image.width; x++)
                    {
                        image.m_pixels[y * image.width + x] = fill;
                    }
                }
            }
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture dest = i == effects.Count - 1 ? m_TargetTexture : new RenderTexture(TargetWidth, TargetHeight, 24);
                effects[i].Value.Invoke(effects[i].Key, new object[] { image, dest });
                image = dest;
            }
        }

        private static MethodInfo FindEffect(System.Type type)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo m = type.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new System.Type[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
        #endregion
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// The body is empty, so nothing is drawn. Unity draws the line in the Scene view when this
        /// is called from a gizmo callback.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
