/*
 * Builds a flat beam mesh of half-width w that runs from x 0 to length and ends in a rounded cap,
 * then fits the BoxCollider to the straight part. generate_curve samples the top edge one unit
 * apart, generate_edges pairs the points into segments with texture u wrapped per unit, and
 * generate_mesh mirrors each segment across y 0, fans the last one and adds a half-disc cap.
 * Setting Length reruns generate, and Start runs it too, also in the editor; trigger hits go to
 * the parent's BeamLauncher.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BeamSizer : MonoBehaviour {
    /// <summary>
    /// Vertex position on the upper half of the beam, with its texture coordinate.
    /// </summary>
    public struct sommet {
        public Vector2 pos;
        public Vector2 uv;
    }
    public struct seg {
        public sommet a;
        public sommet b;
    }
    /// <summary>
    /// Fetched lazily by generate and rebuilt in place on every call.
    /// </summary>
    private Mesh mesh;
    public float a0;
    public float a1;
    public float w = 0.33f; 
    public float length = 1.0f;
    public float w1 = 0.33f;

    /// <summary>
    /// Rebuilds the mesh and collider only when the value really changes.
    /// </summary>
    public float Length {
        get { return length; }
        set {
            if ( value != length ) {
                length = value;
                generate();
            }
        }
    }

    /// <summary>
    /// Points sit at each whole x below length plus one at length, all at height w: length 2.5
    /// gives x 0, 1, 2, 2.5 and length 2 gives x 0, 1, 2.
    /// </summary>
    private List<Vector2> generate_curve() {
        List<Vector2> ls = new List<Vector2>();
        for ( float x = 0; x < length; x++ ) {
            ls.Add(new Vector2(x, w));
        }
        ls.Add(new Vector2 ( length, w ) );
        return ls;
    }
    /// <summary>
    /// Each segment's start u is pulled into [0,1) and its end is shifted by the same amount, so
    /// the texture repeats once per unit: segment 2 to 2.5 gets u 0 to 0.5. The v set here is not
    /// read by generate_mesh.
    /// </summary>
    private List<seg> generate_edges ( List<Vector2> curve ) { 
        List<seg> l = new List<seg>();
        seg s = new seg();
        for ( int i = 0; i < curve.Count-1; i++ ) {
            s.a.pos = curve[i];
            s.b.pos = curve[i+1];
            s.a.uv = s.a.pos;
            s.b.uv = s.b.pos;
            s.a.uv.y = 1f;
            s.b.uv.y = 1f;
            while ( s.a.uv.x >= 1f ) {
                s.a.uv.x --;
                s.b.uv.x --;
            }
            l.Add ( s );
        }
        return l;
    }
    /// <summary>
    /// Needs at least one segment, since the last one is read by index after the loop.
    /// </summary>
    private void generate_mesh ( List<seg> ls ) {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        // Every segment but the last becomes a quad (bottom-left, top-left, bottom-right,
        // top-right) split into triangles n,n+1,n+2 and n+2,n+1,n+3, with v 0 at the bottom and 1
        // at the top.
        for ( int i = 0; i < ls.Count-1; i++ ) {
            seg s = ls[i];
            int n = vertices.Count;
            vertices.Add(new Vector3(s.a.pos.x, -s.a.pos.y, 0f));
            vertices.Add(new Vector3(s.a.pos.x,  s.a.pos.y, 0f));
            vertices.Add(new Vector3(s.b.pos.x, -s.b.pos.y, 0f));
            vertices.Add(new Vector3(s.b.pos.x,  s.b.pos.y, 0f));
            uv.Add(new Vector3(s.a.uv.x, 0f));
            uv.Add(new Vector3(s.a.uv.x, 1f));
            uv.Add(new Vector3(s.b.uv.x, 0f));
            uv.Add(new Vector3(s.b.uv.x, 1f));
            triangles.Add(n + 0);
            triangles.Add(n + 1);
            triangles.Add(n + 2);
            triangles.Add(n + 2);
            triangles.Add(n + 1);
            triangles.Add(n + 3);
        }
        // The last segment gets an extra vertex at its end on the centre line, and three triangles
        // fan around it.
        int n2 = vertices.Count;
        seg s2 = ls[ls.Count-1];
        vertices.Add(new Vector3(s2.a.pos.x, -s2.a.pos.y, 0f));
        vertices.Add(new Vector3(s2.a.pos.x,  s2.a.pos.y, 0f));
        vertices.Add(new Vector3(s2.b.pos.x,  s2.b.pos.y, 0f));
        vertices.Add(new Vector3(s2.b.pos.x,  0f, 0f));
        vertices.Add(new Vector3(s2.b.pos.x, -s2.b.pos.y, 0f));
        uv.Add(new Vector3(s2.a.uv.x, 0f));
        uv.Add(new Vector3(s2.a.uv.x, 1f));
        uv.Add(new Vector3(s2.b.uv.x, 1f));
        uv.Add(new Vector3(s2.b.uv.x, 0.5f));
        uv.Add(new Vector3(s2.b.uv.x, 0));
        triangles.Add(n2 + 0);
        triangles.Add(n2 + 1);
        triangles.Add(n2 + 3);
        triangles.Add(n2 + 1);
        triangles.Add(n2 + 2);
        triangles.Add(n2 + 3);
        triangles.Add(n2 + 3);
        triangles.Add(n2 + 4);
        triangles.Add(n2 + 0);

        // Half-disc cap of radius w centred on (length, 0): rim points at 90, 45, 0, -45 and -90
        // degrees, with 0.70710677 as cos 45, fanned from the centre into four triangles.
        var n3=vertices.Count;
        vertices.Add(new Vector3(length, 0f, 0f));
        vertices.Add(new Vector3(length, w, 0f));
        vertices.Add(new Vector3(length + 0.70710677f * w,  0.70710677f * w, 0f));
        vertices.Add(new Vector3(length + w,0f,0f));
        vertices.Add(new Vector3(length + 0.70710677f * w, -0.70710677f * w, 0f));
        vertices.Add(new Vector3(length, -w, 0f));
        uv.Add(new Vector3(0.0f,0.5f));
        uv.Add(new Vector3(0.0f,1.0f));
        uv.Add(new Vector3(0.25f,1.0f));
        uv.Add(new Vector3(0.5f, 1.0f));
        uv.Add(new Vector3(0.75f, 1.0f));
        uv.Add(new Vector3(1.0f, 1.0f));
        triangles.Add(n3 + 0);
        triangles.Add(n3 + 1);
        triangles.Add(n3 + 2);
        triangles.Add(n3 + 0);
        triangles.Add(n3 + 2);
        triangles.Add(n3 + 3);
        triangles.Add(n3 + 0);
        triangles.Add(n3 + 3);
        triangles.Add(n3 + 4);
        triangles.Add(n3 + 0);
        triangles.Add(n3 + 4);
        triangles.Add(n3 + 5);

        // Clearing first drops the old triangles, so a shorter vertex array cannot leave indices
        // out of range.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
    }
    public void generate () {
        if ( mesh == null ) {
            MeshFilter mf = GetComponent<MeshFilter>();
            if ( mf == null ) return;
            // In play mode mf.mesh gives this object its own mesh instance; in the editor the
            // shared mesh is edited.
            mesh = (Application.isPlaying) ? mf.mesh : mf.sharedMesh;
        }
        generate_mesh ( generate_edges( generate_curve() ) );
        // Needs a BoxCollider. For length 3 and w 0.33 the box gets size x 3, centre x 1.5 and
        // size y 0.66; the cap past length stays outside it.
        BoxCollider co = (BoxCollider) collider;
        Vector3 s = co.size;
        Vector3 c = co.center;
        s.x = length;
        c.x = length / 2f;
        s.y = 2f * w;
        co.size = s;
        co.center = c;
    }

    // Use this for initialization
    void Start () {
        generate();
    }

    /// <summary>
    /// Enter and stay both report, so an overlapping collider is reported on every physics step.
    /// </summary>
    void OnTriggerEnter ( Collider other) {
        transform.parent.GetComponent<BeamLauncher>().hit ( other );
    }
    void OnTriggerStay (Collider other) {
        transform.parent.GetComponent<BeamLauncher>().hit ( other );
    }

}
