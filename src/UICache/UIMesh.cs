/*
 * Batches UI quads into one Unity mesh. Quads are added with add_quad, each returning its first
 * vertex index. create() then copies the lists into arrays and builds the mesh. After that, the
 * patch methods edit those arrays in place and mark the mesh dirty, and update() pushes them to
 * the mesh and rechecks whether any quad is active, which draw needs before it draws. PatchInfo
 * pairs a mesh with a quad offset so callers can move, re-texture or recolour quads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UICache 
{
	public class UIMesh {
		private List<Vector3> m_vertices = new List<Vector3>();
		private List<Vector2> m_uv = new List<Vector2>();
		private List<Color> m_colors = new List<Color>();
		private List<int> m_indices = new List<int>();
		/// <summary>
		/// One flag per quad, false for a quad of zero width or height; draw skips the whole mesh
		/// when every flag is false.
		/// </summary>
		private List<bool> m_flags = new List<bool>();

		private Vector3[] tbl_vertices;
		private Vector2[] tbl_uv;
		private Color[] tbl_colors;
		private bool[] tbl_flags;
		/// <summary>
		/// Result of test_any, refreshed only by update when dirty.
		/// </summary>
		private bool f_any;

		private Mesh m_mesh;
		private bool f_dirty = true;
		public float m_depth = 0;

		/// <summary>
		/// Vertices go (x1,y1), (x1,y2), (x2,y2), (x2,y1) and form triangles 0-1-2 and 0-2-3. The
		/// returned offset is four times the quad's index: the third quad added returns 8.
		/// </summary>
		public int add_quad(Rect rscreen, Rect rtex, Color color)
		{
			int offset = m_vertices.Count;

			float rx1 = rscreen.x;
			float rx2 = rx1 + rscreen.width;
			float ry1 = rscreen.y;
			float ry2 = ry1 + rscreen.height;
			
			m_vertices.Add(new Vector3(rx1, ry1, m_depth));
			m_vertices.Add(new Vector3(rx1, ry2, m_depth));
			m_vertices.Add(new Vector3(rx2, ry2, m_depth));
			m_vertices.Add(new Vector3(rx2, ry1, m_depth));

			float u1 = rtex.x;
			float v1 = rtex.y;
			float u2 = u1 + rtex.width;
			float v2 = v1 + rtex.height;
			
			// The vertex at y1 takes v2, so the texture rectangle is mapped flipped in y against
			// the screen rectangle.
			m_uv.Add(new Vector2(u1, v2));
			m_uv.Add(new Vector2(u1, v1));
			m_uv.Add(new Vector2(u2, v1));
			m_uv.Add(new Vector2(u2, v2));

			m_colors.Add(color);
			m_colors.Add(color);
			m_colors.Add(color);
			m_colors.Add(color);

			m_indices.Add(offset);
			m_indices.Add(offset + 1);
			m_indices.Add(offset + 2);
			
			m_indices.Add(offset);
			m_indices.Add(offset + 2);
			m_indices.Add(offset + 3);

			//hacky active/noactive testing
			m_flags.Add((rscreen.width != 0) && (rscreen.height != 0));

			return offset;
		}

		/// <summary>
		/// Writes the arrays built by create(), so it must follow it; offset &gt;&gt; 2 turns the
		/// vertex offset back into the quad index of its flag.
		/// </summary>
		public void patch_coord(int offset, Rect newrect)
		{
			float rx1 = newrect.x;
			float rx2 = rx1 + newrect.width;
			float ry1 = newrect.y;
			float ry2 = ry1 + newrect.height;
			
			tbl_vertices[offset].x = rx1;
			tbl_vertices[offset].y = ry1;
			tbl_vertices[offset + 1].x = rx1;
			tbl_vertices[offset + 1].y = ry2;
			tbl_vertices[offset + 2].x = rx2;
			tbl_vertices[offset + 2].y = ry2;
			tbl_vertices[offset + 3].x = rx2;
			tbl_vertices[offset + 3].y = ry1;
			//disable after set
			tbl_flags[offset >> 2] = (rx2 != 0) && (ry2 != 0);

			f_dirty = true;
		}

		public void patch_uv(int offset, Rect newrect)
		{
			float u1 = newrect.x;
			float v1 = newrect.y;
			float u2 = u1 + newrect.width;
			float v2 = v1 + newrect.height;
			
			tbl_uv[offset].x = u1;
			tbl_uv[offset].y = v2;
			tbl_uv[offset + 1].x = u1;
			tbl_uv[offset + 1].y = v1;
			tbl_uv[offset + 2].x = u2;
			tbl_uv[offset + 2].y = v1;
			tbl_uv[offset + 3].x = u2;
			tbl_uv[offset + 3].y = v2;

			f_dirty = true;
		}

		/// <summary>
		/// count is in quads: count 2 from offset 4 recolours vertices 4 to 11.
		/// </summary>
		public void patch_colors(int offset, Color color, int count)
		{
			for (int i = 0; i < 4*count; ++i)
			{
				tbl_colors[offset + i] = color;
			}
			f_dirty = true;
		}

		private bool test_any()
		{
			int size = tbl_flags.Length;
			for (int i = 0; i < size; ++i)
				if (tbl_flags[i])
					return true;
			return false;
		}

		public void create()
		{
			m_mesh = new Mesh();
			m_mesh.Clear();

			tbl_vertices = m_vertices.ToArray();
			tbl_uv = m_uv.ToArray();
			tbl_colors = m_colors.ToArray();
			tbl_flags = m_flags.ToArray();

			m_mesh.vertices = tbl_vertices;
			m_mesh.uv = tbl_uv;
			m_mesh.colors = tbl_colors;
			m_mesh.triangles = m_indices.ToArray();

			f_dirty = false;
		}

		public void update()
		{
			if (f_dirty)
			{
				// A mesh not yet built is created from the lists; otherwise only vertices, UVs and
				// colours are pushed, and the triangles set in create stay as they are.
				if (m_mesh == null)
				{
					create();
				}
				else
				{
					m_mesh.vertices = tbl_vertices;
					m_mesh.uv = tbl_uv;
					m_mesh.colors = tbl_colors;
				}
				f_any = test_any();
				f_dirty = false;
			}
		}

		public void draw(Material material, Matrix4x4 localToWorldMatrix)
		{
			if (f_any)
			{
				material.SetPass(0);
				Graphics.DrawMeshNow(m_mesh, localToWorldMatrix);			
			}
		}

		/// <summary>
		/// Places the mesh with the transform of Camera.current, which is set only while a camera
		/// renders.
		/// </summary>
		public void draw(Material material)
		{
			//camera must be set!
			if (f_any)
			{
				material.SetPass(0);
				Graphics.DrawMeshNow(m_mesh, Camera.current.transform.localToWorldMatrix);			
			}
		}
	}

	public class PatchInfo 
	{
		public UIMeshCache m_cache;
		public UIMesh m_mesh;
		public int m_offset = 0;
		public int m_count = 0;

		public void change_coord(Rect newrect)
		{
			change_coord(newrect, 0);
		}

		/// <summary>
		/// pos counts quads after the first: pos 1 moves vertices m_offset+4 to m_offset+7.
		/// </summary>
		public void change_coord(Rect newrect, int pos)
		{
			if (m_mesh == null)
				return;
			m_mesh.patch_coord(m_offset + 4 * pos, newrect);
		}

		public void change_uv(Rect newrect)
		{
			change_uv(newrect, 0);
		}

		public void change_uv(Rect newrect, int pos)
		{
			if (m_mesh == null)
				return;
			m_mesh.patch_uv(m_offset + 4 * pos, newrect);
		}

		public void change_colors(Color color)
		{
			change_colors(color, m_count);
		}

		public void change_colors(Color color, int count)
		{
			if (m_cache == null || m_mesh == null)
				return;
			m_mesh.patch_colors(m_offset, color, count);
		}

		public void change_content()
		{
			m_cache.set_dirty();
		}
	}
}
