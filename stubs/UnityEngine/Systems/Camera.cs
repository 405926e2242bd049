// Part of the stand-in for the Unity engine: Camera as a plain perspective (or orthographic) projection onto
// the stand-in screen; nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        /// <summary>The viewport, in 0..1 of the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = o as Camera;
                    if (c != null && c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        float Aspect { get { Rect p = PixelRect; return p.height > 0f ? p.width / p.height : 1f; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Camera space: x right, y up, z forward along the camera transform.
        Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }

        /// <summary>x, y in 0..1 across the viewport; z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            float nx, ny;
            if (orthographic)
            {
                nx = l.x / (orthographicSize * Aspect);
                ny = l.y / orthographicSize;
            }
            else
            {
                float z = Math.Abs(l.z) < 1E-06f ? 1E-06f : l.z;
                nx = l.x / (z * TanHalf * Aspect);
                ny = l.y / (z * TanHalf);
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, l.z);
        }

        /// <summary>The world point at viewport x, y and distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, z = position.z;
            if (orthographic) return ToWorld(new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, z));
            return ToWorld(new Vector3(nx * TanHalf * Aspect * z, ny * TanHalf * z, z));
        }

        /// <summary>In pixels from the bottom left of the screen; z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = PixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        /// <summary>From the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = PixelRect;
            float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            if (orthographic)
            {
                Vector3 o = ToWorld(new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, nearClipPlane));
                return new Ray(o, transform.rotation * Vector3.forward);
            }
            Vector3 dirLocal = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
            return new Ray(ToWorld(dirLocal * nearClipPlane), transform.rotation * dirLocal);
        }
    }
}
