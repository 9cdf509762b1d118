// Stand-in for the Unity engine: cameras and the screen/world projection (nothing is rendered).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; }
            set { m_Aspect = value; }
        }

        private int pixelWidth
        {
            // Always the whole screen, where Unity uses the camera's viewport rect and target
            // texture; a partial-rect or texture camera projects differently here.
            get { return Screen.width; }
        }

        private int pixelHeight
        {
            get { return Screen.height; }
        }

        private Vector2 HalfExtent(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Vector2 half = HalfExtent(local.z);
            float sx = half.x == 0f ? 0f : local.x / half.x;
            float sy = half.y == 0f ? 0f : local.y / half.y;
            return new Vector3((sx * 0.5f + 0.5f) * pixelWidth, (sy * 0.5f + 0.5f) * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(position.z);
            float lx = (position.x / pixelWidth * 2f - 1f) * half.x;
            float ly = (position.y / pixelHeight * 2f - 1f) * half.y;
            Transform t = transform;
            return t.position + t.rotation * new Vector3(lx, ly, position.z);
        }
    }
}
