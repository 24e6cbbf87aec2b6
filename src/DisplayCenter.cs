/*
 * Draws a debug marker at a point or transform. It draws a cube of half-size `size`, turned by the
 * given rotation, and white lines from three face centres to the point. It also draws axis lines
 * out to twice the size: blue along z, green along y, red along x. All lines use Debug.DrawLine.
 * OnDrawGizmos draws one marker for this object at m_Ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DisplayCenter : MonoBehaviour
{
    public float m_Ratio = 1f;

    /// <summary>
    /// Corners of a cube of half-size 1: A to D form the z = -1 face and E to H the z = +1 face,
    /// each listed in the order DrawLine joins them.
    /// </summary>
    static Vector3 pA = new Vector3(-1, -1, -1);
    static Vector3 pB = new Vector3(1, -1, -1);
    static Vector3 pC = new Vector3(1, 1, -1);
    static Vector3 pD = new Vector3(-1, 1, -1);
    static Vector3 pE = new Vector3(-1, -1, 1);
    static Vector3 pF = new Vector3(1, -1, 1);
    static Vector3 pG = new Vector3(1, 1, 1);
    static Vector3 pH = new Vector3(-1, 1, 1);
    static Vector3 pI = new Vector3(0, 0, -1);
    static Vector3 pJ = new Vector3(0, 0, 1);
    static Vector3 pK = new Vector3(0, -1, 0);
    static Vector3 pL = new Vector3(0, 1, 0);
    static Vector3 pM = new Vector3(-1, 0, 0);
    static Vector3 pN = new Vector3(1, 0, 0);

    public static void Draw(Vector3 point, Color color, float size)
    {
        Draw(point, color, size, Quaternion.identity);
    }
    public static void Draw(Transform transform, Color color, float size)
    {
        Draw(transform.position, color, size, transform.rotation);
    }
    public static void Draw(Vector3 point, Color color, float size, Quaternion rotation)
    {
        // Each corner is rotated, then scaled, then offset; with size 0.5 and no rotation, a sits
        // at point + (-0.5, -0.5, -0.5).
        Vector3 a = point + rotation * pA * size;
        Vector3 b = point + rotation * pB * size;
        Vector3 c = point + rotation * pC * size;
        Vector3 d = point + rotation * pD * size;
        Vector3 e = point + rotation * pE * size;
        Vector3 f = point + rotation * pF * size;
        Vector3 g = point + rotation * pG * size;
        Vector3 h = point + rotation * pH * size;
        Vector3 i = point + rotation * pI * size;
        // The positive axis points are doubled, so each axis line reaches out to twice the cube's
        // half-size.
        Vector3 j = point + rotation * pJ * size * 2;
        Vector3 k = point + rotation * pK * size;
        Vector3 l = point + rotation * pL * size * 2;
        Vector3 m = point + rotation * pM * size;
        Vector3 n = point + rotation * pN * size * 2;

        // Twelve edges: four around each z face, then four joining the matching corners.
        Debug.DrawLine(a, b, color);
        Debug.DrawLine(b, c, color);
        Debug.DrawLine(c, d, color);
        Debug.DrawLine(d, a, color);
        Debug.DrawLine(e, f, color);
        Debug.DrawLine(f, g, color);
        Debug.DrawLine(g, h, color);
        Debug.DrawLine(h, e, color);
        Debug.DrawLine(a, e, color);
        Debug.DrawLine(b, f, color);
        Debug.DrawLine(c, g, color);
        Debug.DrawLine(d, h, color);
        // White lines go from the three negative face centres in to the point.
        Debug.DrawLine(i, point, Color.white);
        Debug.DrawLine(k, point, Color.white);
        Debug.DrawLine(m, point, Color.white);
        Debug.DrawLine(point, j, Color.blue);
        Debug.DrawLine(point, l, Color.green);
        Debug.DrawLine(point, n, Color.red);
    }

    void OnDrawGizmos()
    {
        Draw(transform, Color.white, m_Ratio);
    }
}
