// Stands in for UnityEngine.Graphics, QualitySettings, RenderSettings, SystemInfo, StaticBatchingUtility and
// RectTransformUtility. Drawing calls do nothing; settings keep what is set; SystemInfo describes the device that
// UnityEngine.StandIn.Host sets (by default a plausible phone); RectTransformUtility does the real screen/rect arithmetic.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return StandIn.Host.SystemMemorySize; } }
        public static int graphicsMemorySize { get { return StandIn.Host.GraphicsMemorySize; } }
        public static int processorCount { get { return StandIn.Host.ProcessorCount; } }
        public static int graphicsShaderLevel { get { return 35; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static string graphicsDeviceVendor { get { return "Stand-in"; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0 (stand-in)"; } }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class RectTransformUtility
    {
        // With no camera (an overlay canvas) the world point is the screen point.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        // The screen point is taken onto the rect's plane (straight for an overlay canvas, along the camera ray
        // otherwise) and into the rect's local space. False when the ray misses the plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                Vector3 normal = rect.rotation * Vector3.back;
                float denom = Vector3.Dot(ray.direction, normal);
                if (Math.Abs(denom) < 1e-6f) return false;
                float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
                if (t < 0f) return false;
                world = ray.origin + ray.direction * t;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
