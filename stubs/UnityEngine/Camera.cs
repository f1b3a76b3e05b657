// Stands in for UnityEngine.Camera: an orthographic camera looking down +z, unrotated, covering the whole screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_enabled = new List<Camera>();

        // Half the view's height in world units; the width follows the screen's aspect.
        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                s_enabled.RemoveAll(c => c == null);
                return s_enabled.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
            }
        }

        void OnEnable() { if (!s_enabled.Contains(this)) s_enabled.Add(this); }
        void OnDisable() { s_enabled.Remove(this); }

        // Screen pixels (origin bottom-left); z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            float halfW = Screen.width / 2f, halfH = Screen.height / 2f;
            return new Vector3(halfW + (world.x - p.x) / (orthographicSize * aspect) * halfW,
                halfH + (world.y - p.y) / orthographicSize * halfH, world.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            float halfW = Screen.width / 2f, halfH = Screen.height / 2f;
            return new Vector3(p.x + (screen.x - halfW) / halfW * orthographicSize * aspect,
                p.y + (screen.y - halfH) / halfH * orthographicSize, p.z + screen.z);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            screen.z = 0;
            return new Ray(ScreenToWorldPoint(screen), new Vector3(0, 0, 1));
        }
    }
}
