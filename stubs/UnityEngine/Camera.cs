// Stand-in for the Unity engine (UnityEngine.Camera, Matrix4x4): an orthographic camera that renders nothing
// but maps world points onto the Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;
        private const float FarClipPlane = 1000f;

        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active GameObject, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.sceneObjects)
                {
                    if (go.isDestroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        Camera camera = c as Camera;
                        if ((object)camera != null && !camera.isDestroyed && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        private float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        /// <summary>Orthographic projection of the view box onto [-1, 1] clip space.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f / HalfWidth;
                m.m11 = 1f / orthographicSize;
                m.m22 = -2f / (FarClipPlane - NearClipPlane);
                m.m23 = -(FarClipPlane + NearClipPlane) / (FarClipPlane - NearClipPlane);
                m.m33 = 1f;
                return m;
            }
        }

        /// <summary>
        /// Pixel position of a world point: (0, 0) at the bottom left of the Screen, the camera's position
        /// at its centre; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float sx = (position.x - eye.x) / (2f * HalfWidth) * Screen.width + Screen.width * 0.5f;
            float sy = (position.y - eye.y) / (2f * orthographicSize) * Screen.height + Screen.height * 0.5f;
            return new Vector3(sx, sy, position.z - eye.z);
        }
    }

    /// <summary>A 4x4 float matrix; mRC is row R, column C.</summary>
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;
    }
}
