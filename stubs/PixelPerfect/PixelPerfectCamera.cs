// Stand-in for the Pixel Perfect Camera asset: the settings PixelSnap reads from the camera, and
// the Vector3.xy() extension it uses.
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public bool retroSnap;
    public float assetsPixelsPerUnit = 100f;
}

public static class PixelPerfectVectorExtensions
{
    public static Vector2 xy(this Vector3 v) => new Vector2(v.x, v.y);
}
