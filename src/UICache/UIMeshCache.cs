/*
 * Batches the quads of a whole UI tree into meshes grouped by depth and material, then draws them.
 * buildcache walks the tree from the root. It gives every item a PatchInfo that records the mesh,
 * first quad index and quad count it added, so items can later move their quads without a rebuild.
 * flush moves the pending per-depth meshes, in ascending depth, into the display dictionary that
 * draw iterates. A clipped area flushes around its children, so its mask quads, its children and a
 * full-screen quad end up in separate batches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UICache
{
    public class UIMeshCache
    {
        private UIBaseItem m_root;
        /// <summary>
        /// Meshes still being filled, keyed by depth in ascending order and then by material;
        /// emptied by each flush.
        /// </summary>
        private SortedDictionary<int, Dictionary<Material, UIMesh>> m_dico_mesh = new SortedDictionary<int, Dictionary<Material, UIMesh>>();
        /// <summary>
        /// Every flushed mesh with the material it is drawn with.
        /// </summary>
        private Dictionary<UIMesh, Material> m_dico_display = new Dictionary<UIMesh, Material>();
        /// <summary>
        /// One material per texture, created on first use and kept across rebuilds.
        /// </summary>
        private Dictionary<Texture, Material> m_dico_mat = new Dictionary<Texture, Material>();
        private Shader m_shader = Shader.Find("Mobile/Particles/Alpha Blended");
        /// <summary>
        /// Null when the ZClipper shader is missing; clipped areas then add no quads and log an
        /// error instead.
        /// </summary>
        private Material m_zclipper = Shader.Find("GUI/ZClipper") == null ? null : new Material(Shader.Find("GUI/ZClipper"));
        private bool f_dirty=true;

        public UIMeshCache()
        {
        }

        /// <summary>
        /// Moves meshes in ascending depth order. Because m_dico_mesh is cleared afterwards, later
        /// quads go into new meshes.
        /// </summary>
        public void flush()
        {
            foreach (KeyValuePair<int, Dictionary<Material, UIMesh>> p in m_dico_mesh)
            {
                foreach (KeyValuePair<Material, UIMesh> p2 in p.Value)
                {
                    m_dico_display.Add(p2.Value, p2.Key);
                }
            }

            m_dico_mesh.Clear();
        }

        /// <summary>
        /// Logs and returns null when the standard UI shader was not found.
        /// </summary>
        private Material get_material(Texture tex)
        {
            if (!m_dico_mat.ContainsKey(tex))
            {
                if (m_shader == null)
                {
                    Debug.LogError("Shader UI standard est absent.");
                    return null;
                }
                Material m = new Material(m_shader);
                m.mainTexture = tex;
                m_dico_mat.Add(tex, m);
            }
            return m_dico_mat[tex];
        }

        private Dictionary<Material, UIMesh> get_depth(int depth)
        {
            if (!m_dico_mesh.ContainsKey(depth))
            {
                m_dico_mesh.Add(depth, new Dictionary<Material, UIMesh>());
            }
            return m_dico_mesh[depth];
        }

        private UIMesh get_mesh(int depth, Material mat)
        {
            Dictionary<Material,UIMesh> dico = get_depth(depth);
            if (!dico.ContainsKey(mat))
            {
                dico.Add(mat, new UIMesh());
            }
            return dico[mat];
        }



        /// <summary>
        /// depth is the parent's depth + 1 minus m_OrderingDepth. Example: a root child with
        /// m_OrderingDepth 3 gets 1 - 3 = -2, so its meshes sort before depth 0. Every item gets a
        /// fresh PatchInfo, even one that adds no quads.
        /// </summary>
        private void buildcache(UIBaseItem item, int depth)
        {
            item.m_patch = new PatchInfo();
            item.m_patch.m_cache = this;


            depth -= (int)item.m_OrderingDepth;

            if (item is UIImage)
            {
                UIImage image = item as UIImage;
                if (image.Image != null)
                {
                    Material mat = get_material(image.Image);
                    UIMesh m = get_mesh(depth, mat);

                    int i;
                    // A hidden item still gets a zero-size quad, so its patch index exists and a
                    // later change_coord can reveal it.
                    if (item.Visible)
                    {
                        i = m.add_quad(image.ScreenRect, image.UVRect, Color.white);
                    }
                    else
                    {
                        i = m.add_quad(new Rect(0f,0f,0f,0f), image.UVRect, Color.white);
                    }
                    item.m_patch.m_mesh = m;
                    item.m_patch.m_offset = i;
                    item.m_patch.m_count = 1;
                }
            }else if (item is UIText)
            {
                UIText text = (UIText)item;
                BitmapString bitmap_display = text.m_bitmap_string_display;
                if (bitmap_display != null)
                { 
                    // One quad per glyph. i0 keeps the index of the first glyph, and an empty pos
                    // array gives offset 0 and count 0.
                    UIMesh m = get_mesh(depth, bitmap_display.mat);
                    int i0 = 0;

                    if (item.Visible)
                    {
                        for (int i = 0; i < bitmap_display.pos.Length; i ++)
                        {
                            int i1 = m.add_quad(bitmap_display.pos[i], bitmap_display.uv[i], bitmap_display.color);
                            if (i == 0)
                            {
                                i0 = i1;
                            }
                        }
                    }
                    else
                    {
                        Rect rect_void = new Rect(0f, 0f, 0f, 0f);
                        for (int i = 0; i < bitmap_display.pos.Length; i++)
                        {
                            int i1 = m.add_quad(rect_void, bitmap_display.uv[i], bitmap_display.color);
                            if (i == 0)
                            {
                                i0 = i1;
                            }
                        }
                    }
                    item.m_patch.m_mesh = m;
                    item.m_patch.m_offset = i0;
                    item.m_patch.m_count = bitmap_display.pos.Length;
                }
            }
            else if (item is UIClippedArea)
            {
                if (m_zclipper == null)
                {
                    Debug.LogError("shader de clipping indisponible");
                }
                else
                {
                    UIClippedArea area = (UIClippedArea)item;

                    // Four black mask quads cover the screen outside the area. Their order, Up,
                    // Down, Left, Right, matches the indices 0 to 3 that UIClippedArea.on_gui
                    // updates.
                    UIMesh m = get_mesh(depth, m_zclipper);
                    m.m_depth = -0.1f;

                    Rect rect_void = new Rect(0f, 0f, 0f, 0f);

                    int i0 = 0;
                    if (item.Visible)
                    {
                        i0 = m.add_quad(area.RectUp, rect_void, Color.black);
                        m.add_quad(area.RectDown, rect_void, Color.black);
                        m.add_quad(area.RectLeft, rect_void, Color.black);
                        m.add_quad(area.RectRight, rect_void, Color.black);
                    }else
                    {
                        i0 = m.add_quad(rect_void, rect_void, Color.black);
                        m.add_quad(rect_void, rect_void, Color.black);
                        m.add_quad(rect_void, rect_void, Color.black);
                        m.add_quad(rect_void, rect_void, Color.black);
                    }

                    item.m_patch.m_mesh = m;
                    item.m_patch.m_offset = i0;
                    item.m_patch.m_count = 4;
                }
            }

            if (item.m_subitems != null)
            {
                foreach (UIBaseItem subitem in item.m_subitems)
                {
                    if (subitem is UIClippedArea)
                    {
                        buildcache(subitem, depth + 1);
                    }
                    else
                    {
                        buildcache(subitem,depth+1);
                    }

                }
            }

            // Flushing first emits the children in batches after the mask. A full-screen ZClipper
            // quad at m_depth 0.1 is then flushed as its own batch, after them.
            if ((item is UIClippedArea) && (m_zclipper != null))
            {
                flush();

                UIClippedArea area = (UIClippedArea)item;

                UIMesh m = get_mesh(depth, m_zclipper);
                m.m_depth = 0.1f;
                Rect rect_void = new Rect(0f, 0f, 0f, 0f);
                // Camera.current is set only while a camera renders, so a rebuild has to run
                // inside rendering, as draw does.
                Rect rect = new Rect(0f,0f,Camera.current.pixelWidth,Camera.current.pixelHeight);
                m.add_quad(rect, rect_void, Color.black);

                flush();
            }
        }

        public void set_dirty()
        {
            f_dirty = true;
        }

        /// <summary>
        /// Discards every batch and rebuilds from the root. Pending meshes are flushed so all of
        /// them are drawn.
        /// </summary>
        public void rebuild()
        {
            m_dico_mesh.Clear();
            m_dico_display.Clear();
            buildcache(m_root, 0);
            flush();
            f_dirty = false;
        }

        public static UIMeshCache create(UIRootItem root)
        {
            UIMeshCache cache = new UIMeshCache();
            cache.m_root = root;
            cache.rebuild();
            return cache;
        }

        /// <summary>
        /// Rebuilds first when set_dirty was called. Each mesh is then updated and drawn with the
        /// current camera's local-to-world matrix.
        /// </summary>
        public void draw()
        {
            if (f_dirty)
            {
                rebuild();
            }

            Matrix4x4 matrix = Camera.current.transform.localToWorldMatrix;

            foreach (KeyValuePair<UIMesh,Material> p2 in m_dico_display)
            {
                p2.Key.update();
                p2.Key.draw(p2.Value, matrix);
            }
        }
    }
}
