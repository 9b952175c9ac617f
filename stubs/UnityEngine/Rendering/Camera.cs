// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings, finds Camera.main among live cameras and projects
// between world and viewport from its transform (perspective by fieldOfView, or orthographic), aspect 16:9 (or the target
// texture's). Nothing renders. CameraType is here for the game's SaveData field.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2 }
    [Flags] public enum DepthTextureMode { Depth = 1 }
    [Flags] public enum CameraType { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera among active objects, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>();
                foreach (var c in all) if (c.CompareTag("MainCamera")) return c;
                return all.Length > 0 ? all[0] : null;
            }
        }

        float aspect => targetTexture != null && targetTexture.height > 0 ? (float)targetTexture.width / targetTexture.height : 16f / 9f;

        public void Render() { }

        // Half the view's height at one unit of depth (perspective) or half its height (orthographic).
        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
