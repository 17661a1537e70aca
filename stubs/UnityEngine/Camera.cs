// Stand-in for Unity's Camera (UnityEngine): an orthographic camera looking down +z; maps screen pixels to the world.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;   // half the height of the view, in world units
        public float depth;

        // The enabled camera on the active object tagged "MainCamera".
        public static Camera main
        {
            get { return Engine.FindActive(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        // Pixels (0,0 at the bottom left) to the world; p.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize,
                               c.z + p.z);
        }

        // The reverse (the host's, to find where an object is on the screen).
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                               w.z - c.z);
        }
    }
}
