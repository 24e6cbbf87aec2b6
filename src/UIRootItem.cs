/*
 * Runs a page-based UI. Each visible page calls its own update, and if it holds the shared focus
 * it reads the mouse, hit-tests its items, records per-frame pressed and released lists, and sends
 * drags to sliding panels. Only parentless pages draw in OnGUI, and each draws its children after
 * itself. The static UI class finds pages and items by name, switches pages by hiding all the
 * others, and keeps a frame-stepped clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UICache;
using System;

[AddComponentMenu("Menus/Root of a Page")]
[ExecuteInEditMode]
public class UIRootItem : UIImage, IComparer<UIRootItem>
{
    public Vector2 m_editionRez;

    

    /// <summary>
    /// The input pass fills these per-frame event lists, and the next Update clears them after
    /// update has read them.
    /// </summary>
    internal List<UIBaseItem> m_released = new List<UIBaseItem>();
    internal List<UIBaseItem> m_pressed = new List<UIBaseItem>();
    internal List<UIBaseItem> m_just_pressed = new List<UIBaseItem>();


    /// <summary>
    /// The panel being dragged, and the item that took the initial press; a held press only counts
    /// while the pointer stays over that same item.
    /// </summary>
    internal UISlidingPanel m_dragged_one = null;
    private UIBaseItem m_pressed_one = null;

    internal Vector2 m_mouse_start = Vector2.zero;
    internal Vector2 m_mouse_drag = Vector2.zero;

    internal string m_caller;

    internal UIMeshCache m_cache = null;

    /// <summary>
    /// Every mouse sample goes in here, so its smoothed velocity can be passed to drag_stop as the
    /// release speed.
    /// </summary>
    private ContactTracker m_contact_tracker = new ContactTracker();

    private UIRootItem m_parent = null;
    /// <summary>
    /// Child pages, kept sorted by m_SortingId so that they draw in ascending order.
    /// </summary>
    private List<UIRootItem> m_pages = new List<UIRootItem>();

    int IComparer<UIRootItem>.Compare(UIRootItem a, UIRootItem b)
    {
        // Sorts ascending by m_SortingId; for ids 3 and 5 the result is -2, which puts a first.
        return a.m_SortingId - b.m_SortingId;
    }

    /// <summary>
    /// One static focus reference is shared by every page, and only the focused page reads the
    /// mouse.
    /// </summary>
    internal static Weak<UIRootItem> s_focus = (UIRootItem)null;
    public bool HasFocus
    {
        get { return (UIRootItem)s_focus == this; }
        // Any assigned value, even false, makes this page the focused one.
        set { s_focus = this; }
    }

    private void update_mouse()
    {
        // Flips y from Unity's bottom-left origin to top-left GUI coordinates: on a 600 px screen,
        // a mouse y of 100 becomes 500.
        Vector2 mousepos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        bool f_using_input = false;

        if (Input.GetMouseButtonDown(0))
        {
            m_mouse_start = mousepos;
            m_mouse_drag = Vector2.zero;
            m_dragged_one = null;
            m_pressed_one = null;

            m_contact_tracker.first(mousepos);

            UIBaseItem ui = find_under_pos(mousepos);
            if (ui)
            {
                ui.pulse();
                m_just_pressed.Add(ui);
                m_pressed_one = ui;
                f_using_input = true;
            }
        }else if (Input.GetMouseButton(0))
        {
            m_contact_tracker.next(mousepos);

            if (m_dragged_one == null)
            {
                // A drag is only tried once the pointer has moved more than 8 px, so jitter during
                // a tap stays a press.
                if (Vector2.Distance(mousepos , m_mouse_start) > 8f)
                {
                    m_dragged_one = find_under_drag(mousepos);
                    if (m_dragged_one)
                    {
                        m_mouse_drag = mousepos - m_mouse_start;
                        m_dragged_one.drag_start(m_mouse_drag);
                        f_using_input = true;
                    }else
                    {
                        // With nothing draggable underneath, the start point follows the pointer,
                        // so a later drag needs another 8 px from here.
                        m_mouse_start = mousepos;
                    }
                }
            }
            if (m_dragged_one)
            {
                m_mouse_drag = mousepos - m_mouse_start;
                m_dragged_one.drag_do(m_mouse_drag);
                f_using_input = true;
            }

            // Without a drag, the item under the pointer counts as pressed only if it took the
            // initial press; any other item just pulses.
            if (m_dragged_one == null)
            {
                UIBaseItem ui = find_under_pos(mousepos);
                if (ui)
                {
                    ui.pulse();
                    if (m_pressed_one == ui)
                    {
                        m_pressed.Add(ui);
                        f_using_input = true;
                    }else
                    {

                    }
                }
            }
        }
        // A press and release within one frame make both Down and Up true: the release is read too.
        if (Input.GetMouseButtonUp(0))
        {
            m_pressed_one = null;
            // Release goes either to drag_stop with the tracker's smoothed speed or, when there is
            // no drag, to the item under the pointer as a click.
            if (m_dragged_one)
            {
                m_dragged_one.drag_stop(m_mouse_drag, m_contact_tracker.Speed);
                m_dragged_one = null;
                f_using_input = true;
            }else
            {
                UIBaseItem ui = find_under_pos(mousepos);
                if (ui)
                {
                    m_released.Add(ui);
                    UISounds.Instance.play(UISounds.Snd.clic);
                    f_using_input = true;
                }
            }
        }

        if (m_pressed_one != null || m_dragged_one != null || f_using_input)
        {
            UI.f_using_input = true;
        }
    }

    private void update_touch()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 mousepos = new Vector2(touch.position.x , Screen.height - touch.position.y);
            // Touch deltas are flipped in y like positions; speed is the raw frame delta divided
            // by that touch's frame time, with no smoothing.
            Vector2 deltapos = touch.phase == TouchPhase.Moved ? new Vector2(touch.deltaPosition.x , -touch.deltaPosition.y) : Vector2.zero;
            Vector2 speed = touch.phase == TouchPhase.Moved ? deltapos / touch.deltaTime : Vector2.zero;

            bool f_using_input = false;

            if (touch.phase == TouchPhase.Began)
            {
                m_dragged_one = null;
                m_pressed_one = null;

                UIBaseItem ui = find_under_pos(mousepos);
                if (ui)
                {
                    ui.pulse();
                    m_just_pressed.Add(ui);
                    m_pressed_one = ui;
                    f_using_input = true;
                }
            }else if (touch.phase == TouchPhase.Moved)
            {

                if (m_dragged_one == null)
                {
                    // Touch has no distance threshold: the first Moved phase tries to start a
                    // drag, using the frame delta as the initial offset.
                    m_dragged_one = find_under_drag(mousepos);
                    if (m_dragged_one)
                    {
                       
                        m_dragged_one.drag_start(deltapos);
                        f_using_input = true;
                    }else
                    {
                        
                    }
                }
                if (m_dragged_one)
                {
                    // Touch drags get the per-frame delta, while mouse drags get the total offset
                    // from the start.
                    m_dragged_one.drag_do(deltapos);
                    f_using_input = true;
                }

                if (m_dragged_one == null)
                {
                    UIBaseItem ui = find_under_pos(mousepos);
                    if (ui)
                    {
                        ui.pulse();
                        if (m_pressed_one == ui)
                        {
                            m_pressed.Add(ui);
                            f_using_input = true;
                        }else
                        {

                        }
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                m_pressed_one = null;
                if (m_dragged_one)
                {
                    m_dragged_one.drag_stop(deltapos, speed);
                    m_dragged_one = null;
                    f_using_input = true;
                }
                else
                {
                    UIBaseItem ui = find_under_pos(mousepos);
                    if (ui)
                    {
                        m_released.Add(ui);
                        UISounds.Instance.play(UISounds.Snd.clic);
                        f_using_input = true;
                    }
                }
            }

            if (m_pressed_one != null || m_dragged_one != null || f_using_input)
            {
                UI.f_using_input = true;
            }
        }
    }
    
    private void Update()
    {
        if (!Visible) return;

        m_localzoom = 0f;

        // update runs before the lists are cleared, so it sees the events from the previous
        // frame's input pass.
        update();

        m_pressed.Clear();
        m_just_pressed.Clear();
        m_released.Clear();

        if (HasFocus)
        {
            update_mouse();
        }
    }

    private void drawthatpage()
    {
        if (!Visible)
        {
            return;
        }

        GUITransformer.NativeResolution = m_editionRez;

        on_gui_for_all(false);

        // The mesh cache is only built in play mode; in the editor the items draw directly on each
        // repaint.
        if (Application.isPlaying && (m_cache == null))
        {
            m_cache = UIMeshCache.create(this);
        }

        if (m_cache != null)
        { 
            m_cache.draw();
        }else
        { 
            on_draw_for_all();
        }

        // Children draw after the parent, so they appear on top of it.
        foreach (UIRootItem item in m_pages)
        {
            item.drawthatpage();
        }
    }

    protected void OnGUI()
    {
        // Drawing happens only on repaint; a parentless page draws its whole subtree, and child
        // pages wait for their parent to draw them.
        if (Event.current.type == EventType.Repaint)
        {
            if (!Visible)
            {
                Debug.LogError("gros probleme " + name);
                return;
            }
            if (Parent == null)
            {
                drawthatpage();
            }
        }
    }

    public void Display(bool _f_display)
    {
        if (_f_display)
        {
            enabled = true;
            BroadcastMessage("on_display",SendMessageOptions.DontRequireReceiver);
        }else
        {
            // Clearing the lists stops a hidden page from reporting clicks it gathered before it
            // was hidden.
            m_pressed.Clear();
            m_just_pressed.Clear();
            m_released.Clear();
            enabled = false;
        }
    }

    

    private void on_enable()
    {
        HasFocus = true;
    }

    private void on_disable()
    {
        // Focus passes to an enabled parent, or else to the first enabled page found, or else to
        // none.
        if (HasFocus)
        {
            if ((Parent != null) && Parent.enabled)
            { 
                s_focus = Parent;
            }else
            { 
                s_focus = (UIRootItem)null;
                foreach (UIRootItem page in GameObject.FindObjectsOfType(typeof(UIRootItem)))
                {
                    if (page.enabled)
                    {
                        s_focus = page;
                        break;
                    }
                }
            }
        }
    }

    public UIRootItem Parent
    {
        get { return m_parent; }
        set
        {
            // Assigning the current parent does nothing, which stops this page from being listed
            // twice.
            if (m_parent == value)
            {
                return;
            }
            if (m_parent != null)
            {
                m_parent.m_pages.Remove(this);
            }
            m_parent = value;

            if (m_parent != null)
            {
                m_parent.m_pages.Add(this);
                m_parent.m_pages.Sort(
                    (UIRootItem x, UIRootItem y) =>
                    {
                        return x.m_SortingId - y.m_SortingId;
                    });
            }

        }
    }
}

class UI
{
    private static float m_current_time;
    private static float m_deltatime;
    private static bool m_f_init = false;
    private static int m_current_frame = 0;

    private static float mem_time;
    private static int mem_frame;

    /// <summary>
    /// Set when a page took the pointer this frame, for other code to read.
    /// </summary>
    public static bool f_using_input = false;

    public static void check_loaded(string page_name)
    {
        if (GameObject.Find(page_name) == null)
        {
            // When no object has this name, a prefab of that name is loaded from Resources and its
            // clone is renamed, so later lookups by name find it.
            UnityEngine.Object prefab = Resources.Load(page_name);

            GameObject froot = (GameObject)GameObject.Instantiate(prefab);
            froot.name = page_name;
        }
    }

    public static T Item<T>(string pname) where T : UnityEngine.Component
    {
        GameObject go = GameObject.Find(pname);
        return go == null ? null : go.GetComponent<T>();
    }

    public static UIBaseItem Item(string pname)
    {
        GameObject go = GameObject.Find(pname);
        return go == null ? null : go.GetComponent<UIBaseItem>();
    }

    public static UIRootItem Page(string pname)
    {
        return Item<UIRootItem>(pname);
    }

    public static UIDialog Dialog(string pname)
    {
        return Item<UIDialog>(pname);
    }

    public static void GoPage(string pname)
    {
        UIRootItem choosen = null;

        // Every page with a different name is hidden, so an unknown name hides them all; with
        // duplicate names only the last match is shown.
        foreach (UIRootItem page in GameObject.FindObjectsOfType(typeof(UIRootItem)))
        {
            if (page.name == pname)
            {
                choosen = page;
            }
            else
            {
                page.Display(false);
            }
        }
        if (choosen != null)
        {
            choosen.Display(true);
        }
    }

    public static void GoPage(string pname , Component caller)
    {
        UIRootItem this_page = caller.transform.root.GetComponent<UIRootItem>();
        UIRootItem choosen = null;

        foreach (UIRootItem page in GameObject.FindObjectsOfType(typeof(UIRootItem)))
        {
            if (page.name == pname)
            {
                choosen = page;
            }
            else
            {
                page.Display(false);
            }
        }
        if (choosen != null)
        {
            choosen.m_caller = this_page.name;
            choosen.Display(true);
        }
    }

    public static void GoBack(Component c)
    {
        // Without a recorded caller no page name matches, so every page is hidden.
        GoPage(c.transform.root.GetComponent<UIRootItem>().m_caller);
    }

    public static T SubItem<T>(Component obj, string aname) where T : Component
    {
        foreach (T t in obj.GetComponentsInChildren<T>())
        {
            if (t.gameObject.name == aname)
            {
                return t;
            }
        }
        return null;
    }

    public static T SubItem<T>(GameObject obj, string aname) where T : Component
    {
        foreach (T t in obj.GetComponentsInChildren<T>())
        {
            if (t.gameObject.name == aname)
            {
                return t;
            }
        }
        return null;
    }

   
    /// <summary>
    /// Time only moves when the frame count changes, by the number of frames elapsed times the
    /// estimated frame time, so reads within one frame agree: going from frame 100 to 103 at 0.02 s
    /// adds 0.06 s.
    /// </summary>
    private static void update_time()
    {
        init();

        int step = Time.frameCount;

        if (step == m_current_frame)
            return;

        m_current_time += (step - m_current_frame) * m_deltatime;
        m_current_frame = step;

        update_dt();
    }

    private static void update_dt()
    {
        // After 10 or more frames, the estimate moves 10% toward the measured average: 10 frames
        // over 0.2 s give 0.02 s, which takes 0.016667 to 0.017.
        if (m_current_frame >= mem_frame + 10)
        {
            float t = Time.realtimeSinceStartup;
            int steps = m_current_frame - mem_frame;

            float new_dt = (t - mem_time) / steps;

            m_deltatime = Mathf.Lerp(m_deltatime, new_dt, 0.1f);

            mem_frame = m_current_frame;
            mem_time = t;
        }
    }

    private static void init()
    {
        // Starts at the real time since startup, with a frame-time estimate of about 16.7 ms.
        if (m_f_init) return;

        m_current_time = Time.realtimeSinceStartup;
        m_current_frame = Time.frameCount;

        m_deltatime = 0.016666668f;
        m_f_init = true;

        mem_time = m_current_time;
        mem_frame = m_current_frame;
    }

    /// <summary>
    /// Because this value is constant within a frame, a second filter sample in the same frame sees
    /// a dt of zero and is skipped.
    /// </summary>
    public static float CurrentTime
    {
        get
        {
            update_time();
            return m_current_time;
        }
    }

    public static float DeltaTime
    {
        get
        {
            update_time();
            return m_deltatime;
        }
    }
}
