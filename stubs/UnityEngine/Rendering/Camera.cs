// Stand-in for Unity's UnityEngine.Camera (Unity is not on these machines): cameras are components that keep what is
// set; Camera.main is the first enabled camera tagged "MainCamera". Nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull;
        public static CameraCallback onPreRender;
        public static CameraCallback onPostRender;

        /// <summary>
        /// Set only through SetupCurrent; Unity also sets it while each camera renders, which never
        /// happens here.
        /// </summary>
        public static Camera current { get; private set; }
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public static int GetAllCameras(Camera[] cameras)
        {
            var all = allCameras;
            if (cameras.Length < all.Length) throw new ArgumentException("The array is too small to hold all the cameras.");
            Array.Copy(all, cameras, all.Length);
            return all.Length;
        }
        public static void SetupCurrent(Camera cur) { current = cur; }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// Every camera uses the screen's aspect, 1080/1920 = 0.5625 by default, where Unity lets
        /// each camera set its own aspect.
        /// </summary>
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        // Unity's camera space looks down -z
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
                return m;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                var m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * Aspect); m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
                }
                else
                {
                    float c = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    m.m00 = c / Aspect; m.m11 = c;
                    m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
                }
                return m;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = worldToCameraMatrix.MultiplyPoint(position);
            var m = projectionMatrix;
            float w = orthographic ? 1f : -v.z;
            return new Vector3((m.m00 * v.x / w) * 0.5f + 0.5f, (m.m11 * v.y / w) * 0.5f + 0.5f, -v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var m = projectionMatrix;
            float w = orthographic ? 1f : position.z;
            var v = new Vector3((position.x * 2f - 1f) * w / m.m00, (position.y * 2f - 1f) * w / m.m11, -position.z);
            return worldToCameraMatrix.inverse.MultiplyPoint(v);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public enum DepthTextureMode { }
}
