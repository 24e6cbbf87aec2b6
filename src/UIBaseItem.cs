/*
 * Maintains a tree of UI items that mirrors the Unity transform hierarchy. on_gui_for_all walks it
 * top-down: it rebuilds each item's sorted child array when content is dirty, then recomputes the
 * item's rect before visiting children, so children read their parent's fresh global position and
 * zoom. update decays each item's pulse zoom, and on_draw_for_all draws visible items with
 * begin/end hooks around their children. find_under_pos and find_under_drag return the deepest
 * matching item under a point. Dirty state is an explicit flag plus a snapshot of the coordinate
 * inputs taken in compute_coordinates, and m_patch links an item to its quads in a UIMeshCache.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UIBaseItem : MonoBehaviour
{
    /// <summary>
    /// Offset relative to the parent item; compute_coordinates rounds it to whole pixels in place.
    /// </summary>
    public Vector2 m_localCoord = Vector2.zero;
    /// <summary>
    /// Unanchored position, built from the parent's global coordinate plus this offset scaled by
    /// the parent's zoom.
    /// </summary>
    protected Vector2 m_globalCoord;

    /// <summary>
    /// Final anchored screen rect from GUITransformer, used for hit tests and clipping; hide sets
    /// it to zero.
    /// </summary>
    protected Rect m_rect;
    public GUIHorizontalAnchor m_anchorHor;
    public GUIVerticalAnchor m_anchorVer;

    public bool m_clickable;

    /// <summary>
    /// Children holding a UIBaseItem, sorted by UIComparer; null when the transform has no children
    /// or the list hasn't been built yet.
    /// </summary>
    internal UIBaseItem[] m_subitems;
    /// <summary>
    /// Set by UIMeshCache.buildcache; records which quads of which mesh belong to this item.
    /// </summary>
    internal UICache.PatchInfo m_patch;

    /// <summary>
    /// Cumulative scale: the product of (1 + m_localzoom) over this item and all its ancestors.
    /// </summary>
    protected float m_zoom = 1.0f;
    /// <summary>
    /// Value of m_localzoom at the last compute_coordinates; DirtyCoord compares against it.
    /// </summary>
    private float mem_localzoom;
    /// <summary>
    /// Transient zoom offset set by the pulse methods; update shrinks it by 10% per call until it
    /// reaches zero.
    /// </summary>
    protected float m_localzoom = 0.0f;

    /// <summary>
    /// Parent item, looked up once on the first compute_coordinates and reused afterwards.
    /// </summary>
    private UIBaseItem m_parent_item;

    /// <summary>
    /// Higher values sort first among siblings, and buildcache subtracts it from the batching
    /// depth.
    /// </summary>
    public float m_OrderingDepth;
    public int m_SortingId;

    /// <summary>
    /// Shrinks the item by 5% about its centre; update then eases it back. Ignored while hidden.
    /// </summary>
    public void pulse()
    {
        if (Visible == true)
            m_localzoom = -0.05f;
    }

    public void pulse_up()
    {
        if (Visible == true)
            m_localzoom = +0.05f;
    }

    /// <summary>
    /// Like pulse_up, but with any signed offset: 0.2 starts the item at 120% of its size.
    /// </summary>
    public void pulse_up(float amount)
    {
        if (Visible == true)
            m_localzoom = amount;
    }

    /// <summary>
    /// Recurses only while visible, but the decay below runs even when hidden. From 0.05 the offset
    /// goes 0.045, 0.0405, and so on. It is only forced to zero once it falls to float.Epsilon, so
    /// coordinates are marked dirty, recursively, for hundreds of calls.
    /// </summary>
    protected virtual void update()
    {
        if (Visible == true && m_subitems != null)
        {
            foreach (var item in m_subitems)
                item.update();
        }
        if (Mathf.Abs(m_localzoom) > float.Epsilon)
        {
            SetDirtyCoord(true);
            m_localzoom *= 0.9f;
            if (Mathf.Abs(m_localzoom) <= float.Epsilon)
                m_localzoom = 0.0f;
        }
    }

    public Rect ComputedRect { get { return m_rect; } }

    //-------------------------------------------------------------
    //------------------------------
    // process this object and markup its bounds and required size.
    // parent then uses this information to process its section on how to fit its children items
    public virtual Vector2 LocalSize { get { return new Vector2(8, 8); } }

    //------------------
    // Default Widget Methods

    private bool f_visible = true;

    /// <summary>
    /// Reads false when hidden or when the component is disabled. The setter returns early on an
    /// unchanged flag, marks coordinates dirty, and pushes the value to the cached m_subitems only.
    /// </summary>
    public virtual bool Visible
    {
        get
        {
            if (f_visible == false)
                return false;
            if (enabled == false)
                return false;
            return true;
        }

        set
        {
            if (f_visible == value)
                return;
            f_visible = value;
            this.DirtyCoord = true;

            if (m_subitems != null)
                foreach (var item in m_subitems)
                    item.Visible = value;
        }
    }

    private Vector2 mem_localCoord = Vector2.zero;
    private GUIHorizontalAnchor mem_anchorHor = GUIHorizontalAnchor.Center;
    private GUIVerticalAnchor mem_anchorVer = GUIVerticalAnchor.Center;

    private bool f_dirty_coord = true;
    /// <summary>
    /// Also true whenever the position, an anchor or the zoom offset differs from the snapshot
    /// taken in compute_coordinates. Writing m_localCoord directly is therefore enough to trigger a
    /// relayout, and setting false clears only the explicit flag.
    /// </summary>
    public virtual bool DirtyCoord
    {
        get
        {
            return f_dirty_coord ||
                m_localCoord != mem_localCoord ||
                m_anchorHor != mem_anchorHor ||
                m_anchorVer != mem_anchorVer ||
                m_localzoom != mem_localzoom;
        }

        set { f_dirty_coord = value; }
    }

    private bool f_dirty_content = true;
    public virtual bool DirtyContent
    {
        get { return f_dirty_content; }
        set { f_dirty_content = value; }
    }

    //-----------
    public void SetDirtyCoord(bool bRecursiv)
    {
        this.DirtyCoord = true;
        if (bRecursiv == false)
            return;
        if (m_subitems != null)
            foreach (var item in m_subitems)
                if (item) item.SetDirtyCoord(bRecursiv);
    }

    /// <summary>
    /// Unlike SetDirtyCoord, recurses through the transform's children, so it reaches items not yet
    /// in m_subitems.
    /// </summary>
    public void SetDirtyContent(bool bRecursiv)
    {
        this.DirtyContent = true;
        if (bRecursiv == false)
            return;
        foreach (Transform t in transform)
        {
            UIBaseItem item = t.GetComponent<UIBaseItem>();
            if (item)
                item.SetDirtyContent(bRecursiv);
        }
    }

    //-----------
    // called only once to change local coords into screen coords; only on dirty items.
    // after this function man be called this widget should be NOT-dirty

    protected void compute_coordinates()
    {
        // compute global, non-anchored position
        m_localCoord.x = Mathf.RoundToInt(m_localCoord.x);
        m_localCoord.y = Mathf.RoundToInt(m_localCoord.y);

        // Child path. The parent transform must carry a UIBaseItem, because its anchors, zoom and
        // global coordinate are read below.
        if (this.transform.parent != null)
        {
            //NOTE: parent's anchor has priority over child's anchor
            UIBaseItem base_item = m_parent_item;
            if (base_item == null)
            {
                base_item = transform.parent.GetComponent<UIBaseItem>();
                m_parent_item = base_item;
            }

            // A non-root parent's anchors overwrite this item's anchors before its rect is
            // computed, so they take effect from this layout.
            if ((base_item is UIRootItem) == false)
            {
                m_anchorHor = base_item.m_anchorHor;
                m_anchorVer = base_item.m_anchorVer;
            }

            // Example: LocalSize 100x40, parent zoom 1, m_localzoom 0.05 gives m_zoom 1.05, size
            // 105x42, and a shift of (-2.5, -1), so the item grows about its centre.
            m_zoom = (1.0f + m_localzoom) * base_item.m_zoom;
            m_globalCoord = m_localCoord * base_item.m_zoom - 0.5f * (m_zoom - 1.0f) * LocalSize + base_item.m_globalCoord;
            Vector2 size = LocalSize * m_zoom;
            m_rect = GUITransformer.TransformRect(new Rect(m_globalCoord.x, m_globalCoord.y, size.x, size.y), m_anchorHor, m_anchorVer);
        }
        else
        {
            // Root path: there is no parent offset, and only the item's own zoom applies.
            m_zoom = 1.0f + m_localzoom;
            Vector2 size = LocalSize * m_zoom;
            m_globalCoord = m_localCoord - 0.5f * (m_zoom - 1.0f) * LocalSize;
            m_rect = GUITransformer.TransformRect(new Rect(m_globalCoord.x, m_globalCoord.y, size.x, size.y), m_anchorHor, m_anchorVer);
        }

        // Snapshot the inputs so DirtyCoord reads false until one of them changes again.
        mem_anchorHor = m_anchorHor;
        mem_anchorVer = m_anchorVer;
        mem_localCoord = m_localCoord;
        mem_localzoom = m_localzoom;
    }

    //-----------
    protected virtual void on_gui()
    {
        //------------------
        // default behavior is dirty cause changing anchors, coordinates etc
        compute_coordinates();

        // Clears both flags so the next on_gui_for_all skips this item unless something changes.
        DirtyCoord = false;
        DirtyContent = false;
    }

    //-----------
    protected virtual void on_draw()
    {
        return;
    }

    /// <summary>
    /// Hook run before children are drawn; UIClippedArea uses it to narrow the GL viewport.
    /// </summary>
    protected virtual void begin_draw_children()
    {
        return;
    }

    protected virtual void end_draw_children()
    {
        return;
    }

    //-----------
    protected void on_draw_for_all()
    {
        // A hidden item hides its whole subtree. The child hooks run only when there is a child
        // list.
        if (Visible == false)
            return;

        on_draw();

        if (m_subitems != null)
        {
            begin_draw_children();
            foreach (var item in m_subitems)
                item.on_draw_for_all();
            end_draw_children();
        }
    }

    public void rebuild_list()
    {
        // Children without a UIBaseItem component are skipped. If the item has been cached, the
        // patch is told that its content changed.
        if (transform.GetChildCount() == 0)
        {
            m_subitems = null;
            return;
        }

        var list = new List<UIBaseItem>();
        foreach (Transform trans in transform)
        {
            var item = trans.gameObject.GetComponent<UIBaseItem>();
            if (item)
                list.Add(item);
        }
        list.Sort(new UIComparer());

        m_subitems = list.ToArray();
        if (m_patch != null)
            m_patch.change_content();
    }

    /// <summary>
    /// Order matters: the child list comes first, then this item's coordinates, then the children.
    /// Each child's on_gui therefore reads its parent's updated m_globalCoord and m_zoom.
    /// </summary>
    protected void on_gui_for_all(bool f_force_rebuild)
    {
        if (Visible == false)
            return;

        //-----------
        if (DirtyContent || f_force_rebuild == true)
        {
            int num_children = transform.GetChildCount();
            // A content-dirty item that already has a list is rebuilt only when forced.
            if (f_force_rebuild || (m_subitems == null && num_children != 0))
                rebuild_list();
            // All transform children are gone, so drop the stale list.
            if (num_children == 0 && m_subitems != null)
                m_subitems = null;
        }

        //-----------
        if (DirtyCoord == true || DirtyContent == true || f_force_rebuild == true)
            on_gui();

        //-----------
        if (m_subitems != null)
            foreach (var item in m_subitems)
                item.on_gui_for_all(f_force_rebuild);
    }

	/// <summary>
	/// Returns the deepest visible UISlidingPanel whose rect contains pos, or null.
	/// </summary>
	public UISlidingPanel find_under_drag(Vector2 pos)
	{
		int depth = 0;
		UISlidingPanel depth_item = null;
		
		if (find_under_drag(pos, 0, out depth, out depth_item) == true)
			return depth_item;
		return null;
	}

	/// <summary>
	/// depth counts levels below the starting item. Among children the greatest depth wins, and a
	/// tie goes to the first in m_subitems order because of the strict &gt;. Example: a panel at
	/// depth 1 and a panel at depth 3 both containing pos yields the depth-3 panel. A UIClippedArea
	/// that doesn't contain pos cuts off its whole subtree.
	/// </summary>
	private bool find_under_drag(Vector2 pos, int depth, out int depth_ans, out UISlidingPanel item_ans)
	{
		depth_ans = -1;
		item_ans = null;
		if (Visible == false)
			return false;
		
		// Perform recursive
		int best_depth = -1;
		UISlidingPanel best_item = null;

		if ((this is UIClippedArea) && !m_rect.Contains(pos))
			return false;
		
		if (m_subitems != null) 
		{
			foreach (UIBaseItem item in m_subitems) 
			{
				if (item.Visible == false)
					continue; // loop to the next one
				int item_depth = 0;
				UISlidingPanel item_found = null;
				if (item.find_under_drag(pos, depth + 1, out item_depth, out item_found) == true) 
				{
					if (item_depth > best_depth) 
					{
						best_depth = item_depth;
						best_item = item_found;
					}
				}
			}
		}
		
		//NOTE: first process children then test on this one
		if (m_rect.Contains(pos) && (this is UISlidingPanel) && (best_depth <= depth)) 
		{
			best_item = ((UISlidingPanel)this);
			best_depth = depth;
		}
		
		if (best_depth >= 0) 
		{
			depth_ans = best_depth;
			item_ans = best_item;
			return true;
		}
		
		// return to the parent with not found infomation
		return false;
	}

    //-----------
    public UIBaseItem find_under_pos(Vector2 pos)
    {
        int depth = 0;
        UIBaseItem item = null;

        if (find_under_pos(pos, 0, out depth, out item) == true)
            return item;
        return null;
    }

    //-----------
    private bool find_under_pos(Vector2 pos, int depth, out int depth_ans, out UIBaseItem item_ans)
    {
        depth_ans = -1;
        item_ans = null;
        if (Visible == false) return false;

        // Perform recursive 
        int best_depth = -1;
        UIBaseItem best_item = null;

        if ((this is UIClippedArea) && !m_rect.Contains(pos))
            return false;

        if (m_subitems != null)
        {
            foreach (UIBaseItem item in m_subitems)
            {
				if (item.Visible == false)
					continue; // loop to the next one
                int item_depth = 0;
                UIBaseItem item_found = null;
                if (item.find_under_pos(pos, depth + 1, out item_depth, out item_found) == true)
                {
                    if (item_depth > best_depth)
                    {
                        best_depth = item_depth;
                        best_item = item_found;
                    }
                }
            }
        }

        //NOTE: first process children then test on this one
        if (m_rect.Contains(pos) && (m_clickable) && (best_depth <= depth))
        {
            best_item = this;
            best_depth = depth;
        }

        if (best_depth >= 0)
        {
            depth_ans = best_depth;
            item_ans = best_item;
            return true;
        }

        // return to the parent with not found infomation
        return false;
    }

    /// <summary>
    /// The class runs in edit mode, so on_enable is sent only in play mode. The message needs no
    /// receiver.
    /// </summary>
    private void OnEnable()
    {
        this.Visible = true;
        if (Application.isPlaying)
            this.SendMessage("on_enable", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Besides hiding, collapses the rects and cached quads of the whole subtree so the batched
    /// mesh stops showing it.
    /// </summary>
    private void OnDisable()
    {
        if (Application.isPlaying)
            this.SendMessage("on_disable", SendMessageOptions.DontRequireReceiver);
        this.Visible = false;

        hide_all();
    }

    /// <summary>
    /// Collapses each of this item's m_count quads to a zero rect, starting from the patch's first
    /// index.
    /// </summary>
    protected virtual void hide()
    {
        m_rect.Set(0, 0, 0, 0);
        if (m_patch != null)
        {
            Rect empty = new Rect(0, 0, 0, 0);
            for (int i = 0; i < m_patch.m_count; ++i)
            {
                m_patch.change_coord(empty, i);
            }
        }
    }

    private void hide_all()
    {
        this.hide();
        if (m_subitems != null)
            foreach (var item in m_subitems)
                item.hide_all();
    }
}

/// <summary>
/// Example: an item with m_OrderingDepth 2 precedes one with 1. At equal depth, m_SortingId 3
/// precedes 5.
/// </summary>
public class UIComparer : Comparer<UIBaseItem>
{
    // deeper ordering first, then by ascending sorting id
    public override int Compare(UIBaseItem x, UIBaseItem y)
    {
        if (x.m_OrderingDepth > y.m_OrderingDepth)
            return -1;
        if (x.m_OrderingDepth < y.m_OrderingDepth)
            return 1;
        if (x.m_SortingId > y.m_SortingId)
            return 1;
        if (x.m_SortingId < y.m_SortingId)
            return -1;
        return 0;
    }
}
