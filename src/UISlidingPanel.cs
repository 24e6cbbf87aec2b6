/*
 * Scrolls a panel of child items inside a UIClippedArea parent, found in Start, and snaps it with
 * a spring. The drag methods set m_localCoord to the drag-start position plus the pointer offset,
 * clamped so the panel covers the parent, and drag_stop hands over the release speed. On each
 * visible update, a snap target is picked from the children, either by nearest centre or by cell
 * edges. The position is shifted so that target sits at zero, a damped spring advances each axis
 * over UI.DeltaTime, and the position is shifted back and clamped again.
 */
using UnityEngine;

[AddComponentMenu("Menus/Sliding Panel")]
[ExecuteInEditMode]
public class UISlidingPanel : UIArea {
	/// <summary>
	/// True selects magnet_decal_by_center and false magnet_decal_by_cell as the snap-target rule.
	/// </summary>
	public bool m_UseCenterAlgo;
	private UIClippedArea m_parent;
	/// <summary>
	/// Local position captured at drag_start. Every later drag offset is added to it, not to the
	/// current position.
	/// </summary>
	private Vector2 m_start_coord = Vector2.zero;
	/// <summary>
	/// Per-axis velocity the spring integrates. drag_start zeroes it and drag_stop sets it to the
	/// release speed.
	/// </summary>
	private Vector2 m_speed = Vector2.zero;
	/// <summary>
	/// k is the spring stiffness and c the damping. With the defaults, w0 = sqrt(80) ≈ 8.94 and khi
	/// = 4/(2*8.94) ≈ 0.22, so the motion is underdamped and overshoots a little before settling.
	/// </summary>
	public float k = 80.0f;
	public float c = 4.0f;

	public void clear() {
		foreach( Transform child in transform ) {Destroy(child.gameObject);}
		// Destroy only takes effect at the end of the frame, so detaching removes the children
		// from the transform at once, before the list is rebuilt.
		transform.DetachChildren();
		rebuild_list();
		SetDirtyContent(true);
		SetDirtyCoord(true);
	}

	public void drag_start(Vector2 initial) {
		m_start_coord = m_localCoord;
		m_localCoord = clamp_pos(m_start_coord+initial);
		// Cancels any glide left from an earlier release so the drag starts from rest.
		m_speed = Vector2.zero;
		if(DirtyCoord) {SetDirtyCoord(true);}
	}

	public void drag_do(Vector2 depl) {
		m_localCoord = clamp_pos(m_start_coord+depl);
		if(DirtyCoord) {SetDirtyCoord(true);}
	}

	public void drag_stop(Vector2 depl, Vector2 speed) {
		m_localCoord = clamp_pos(m_start_coord+depl);
		m_speed = speed;
		if(DirtyCoord) {SetDirtyCoord(true);}
	}

	protected override void update() {
		base.update();
		// Returning early freezes both position and speed while hidden.
		if(!Visible) {return;}
		Vector2 magnet_decal = m_UseCenterAlgo ? magnet_decal_by_center() : magnet_decal_by_cell();
		Vector2 new_pos = m_localCoord;
		// The snap helper returns the negated target coordinate. After this addition the spring's
		// rest point, zero, is the target. Subtracting the same value afterwards brings back real
		// coordinates.
		new_pos += magnet_decal;
		solve(ref new_pos.x, ref m_speed.x);
		solve(ref new_pos.y, ref m_speed.y);
		new_pos -= magnet_decal;
		m_localCoord = clamp_pos(new_pos);
		// m_localCoord and m_speed feed every later frame. A NaN from any step, such as a
		// zero-sized rect in a division, would stick forever, so it is reset to zero.
		if(float.IsNaN(m_localCoord.x)) {m_localCoord.x = 0.0f;}
		if(float.IsNaN(m_localCoord.y)) {m_localCoord.y = 0.0f;}
		if(float.IsNaN(m_speed.x)) {m_speed.x = 0.0f;}
		if(float.IsNaN(m_speed.y)) {m_speed.y = 0.0f;}
		if(DirtyCoord) {SetDirtyCoord(true);}
	}

	void Start() {
		try {
			// With no parent the exception is swallowed and m_parent stays null. clamp_pos then
			// pins the panel at zero and both magnets return zero.
			m_parent = transform.parent.GetComponent<UIClippedArea>();
		} catch {}
	}

	/// <summary>
	/// Limits each axis to [-(own size - parent size), 0], so the panel's edge never moves inside
	/// the parent's. Example: panel 1000 wide in a 300-wide parent gives x in [-700, 0]. Without a
	/// parent it always returns zero.
	/// </summary>
	private Vector2 clamp_pos(Vector2 newpos) {
		if(m_parent) {
			// Widening the panel to at least the parent's size keeps w and h from going negative.
			// A smaller panel gets the range [0, 0].
			if(m_w < m_parent.m_w) {m_w = m_parent.m_w;}
			if(m_h < m_parent.m_h) {m_h = m_parent.m_h;}
			float w = m_w-m_parent.m_w;
			float h = m_h-m_parent.m_h;
			newpos.x = Mathf.Clamp(newpos.x, -w, 0.0f);
			newpos.y = Mathf.Clamp(newpos.y, -h, 0.0f);
			return newpos;
		}
		return Vector2.zero;
	}
	// intersection existe
	private bool intersection_exists(Rect first, Rect second) {
		// Overlap test on the min and max corners. The comparison is strict, so rects that only
		// share an edge do not count.
		Vector2 first_Min = new Vector2(first.xMin, first.yMin);
		Vector2 first_Max = new Vector2(first.xMax, first.yMax);
		Vector2 second_Min = new Vector2(second.xMin, second.yMin);
		Vector2 second_Max = new Vector2(second.xMax, second.yMax);
		Vector2 intersection_Min = Vector2.Max(first_Min, second_Min);
		Vector2 intersection_Max = Vector2.Min(first_Max, second_Max);
		if(intersection_Min.x < intersection_Max.x && intersection_Min.y < intersection_Max.y) {return true;}
		return false;
	}
	// intersection
	private Rect intersection(Rect first, Rect second) {
		// Callers check intersection_exists first. For disjoint rects the width or height here
		// would come out negative.
		Vector2 first_Min = new Vector2(first.xMin, first.yMin);
		Vector2 first_Max = new Vector2(first.xMax, first.yMax);
		Vector2 second_Min = new Vector2(second.xMin, second.yMin);
		Vector2 second_Max = new Vector2(second.xMax, second.yMax);
		Vector2 intersection_Min = Vector2.Max(first_Min, second_Min);
		Vector2 intersection_Max = Vector2.Min(first_Max, second_Max);
		return new Rect(intersection_Min.x, intersection_Min.y, intersection_Max.x-intersection_Min.x, intersection_Max.y-intersection_Min.y);
	}
	// union
	private Rect union(Rect first, Rect second) {
		// Smallest rect that holds both inputs. magnet_decal_by_cell uses it to collect the
		// visible children into one block.
		Vector2 first_Min = new Vector2(first.xMin, first.yMin);
		Vector2 first_Max = new Vector2(first.xMax, first.yMax);
		Vector2 second_Min = new Vector2(second.xMin, second.yMin);
		Vector2 second_Max = new Vector2(second.xMax, second.yMax);
		Vector2 union_Min = Vector2.Min(first_Min, second_Min);
		Vector2 union_Max = Vector2.Max(first_Max, second_Max);
		return new Rect(union_Min.x, union_Min.y, union_Max.x-union_Min.x, union_Max.y-union_Min.y);
	}
	// magnétisme par le centre
	private Vector2 magnet_decal_by_center() {
		// Snaps to the child whose centre is closest to the parent's centre. Zero-sized children
		// are skipped, and on a tie the earlier child wins because the comparison is strict. The
		// chosen child's min corner, not its centre, is what gets aligned. Its offset from the
		// panel's origin is taken as a fraction of the panel's computed size and scaled to
		// LocalSize. Example: panel at x 100 with width 400, LocalSize.x 800, child at x 200 →
		// (200-100)/400 = 0.25 → 200, so the rest position is x = -200.
		if(m_parent == null) {return Vector2.zero;}
		Vector2 central = m_parent.ComputedRect.center;
		if(m_subitems != null) {
			float best_dst = float.MaxValue;
			UIBaseItem best_item = null;
			foreach(UIBaseItem item in m_subitems) {
				Rect item_r = item.ComputedRect;
				float w = item_r.width;
				float h = item_r.height;
				if(w == 0.0f || h == 0.0f) {continue;}
				float d = Vector2.Distance(item_r.center, central);
				if(d < best_dst)
				{
					best_dst = d;
					best_item = item;
				}
			}
			if(best_item != null) {
				var decal = new Vector2(best_item.ComputedRect.x, best_item.ComputedRect.y);
				float x = (decal.x-ComputedRect.x)/ComputedRect.width;
				float y = (decal.y-ComputedRect.y)/ComputedRect.height;
				return new Vector2(Mathf.Round(x*LocalSize.x), Mathf.Round(y*LocalSize.y));
			}
		}
		// Returning the negated current position makes the shifted position zero, so the magnet
		// adds no pull.
		return -m_localCoord;
	}
	// magnétisme par le rectangle
	private Vector2 magnet_decal_by_cell() {
		// Targets the block of children whose centres lie inside the parent's rect. If there are
		// none, the first child is used. The parent rect is narrowed to its overlap with that
		// block, and the block's overhang past it is measured at each corresponding corner. By
		// default the block's min corner aligns with the parent's min corner. On an axis where the
		// block reaches the panel's max edge (within 1 unit) and that side overhangs less, the
		// block's max edge aligns with the parent's max edge instead.
		if(m_parent == null) {return Vector2.zero;}
		Rect parent_r = m_parent.ComputedRect;
		Rect subitem_r = ComputedRect;
		Rect enfants = parent_r;
		bool premier = true;
		if(m_subitems != null) {
			foreach(UIBaseItem item in m_subitems) {
				Rect item_r = item.ComputedRect;
				if(!parent_r.Contains(item_r.center)) {continue;}
				if(premier) {enfants = item_r; premier = false;}
				else {enfants = union(enfants, item_r);}
			}
			// premier can still be true here only when m_subitems is empty. The fallback then
			// takes the first child even if it lies outside the parent.
			if(premier) {
				if(m_subitems.Length > 0) {
					enfants = m_subitems[0].ComputedRect; 
					premier = false;
				}
			}
		}
		// Without a target or with a degenerate rect, the current position is returned negated, making
		// the shifted position zero and leaving the spring centred where it is.
		if(premier || parent_r.width == 0.0f && parent_r.height == 0.0f || subitem_r.width == 0.0f || subitem_r.height == 0.0f) {return -m_localCoord;}
		if(intersection_exists(parent_r, enfants)) {
			parent_r = intersection(parent_r, enfants);
		}
		Vector2[] parent_square = new Vector2[4];
		parent_square[0] = new Vector2(parent_r.xMin, parent_r.yMin);
		parent_square[1] = new Vector2(parent_r.xMax, parent_r.yMin);
		parent_square[2] = new Vector2(parent_r.xMin, parent_r.yMax);
		parent_square[3] = new Vector2(parent_r.xMax, parent_r.yMax);
		Vector2[] enfants_square = new Vector2[4];
		enfants_square[0] = new Vector2(enfants.xMin, enfants.yMin);
		enfants_square[1] = new Vector2(enfants.xMax, enfants.yMin);
		enfants_square[2] = new Vector2(enfants.xMin, enfants.yMax);
		enfants_square[3] = new Vector2(enfants.xMax, enfants.yMax);
		Vector2[] diff_xy = new Vector2[4];
		diff_xy[0] = enfants_square[0]-parent_square[0];
		diff_xy[1] = enfants_square[1]-parent_square[1];
		diff_xy[2] = enfants_square[2]-parent_square[2];
		diff_xy[3] = enfants_square[3]-parent_square[3];
		int id = 0;
		// Example: parent x 0..300, block x -40..300, equal y. diff_xy[0] = (-40, 0) and
		// diff_xy[1] = (0, 0), so if the block ends at the panel's max x, id becomes 1.
		if(enfants_square[1].x >= subitem_r.xMax-1.0f) {
			if(diff_xy[1].magnitude < diff_xy[0].magnitude) {id += 1;}
		}
		if(enfants_square[2].y >= subitem_r.yMax-1.0f) {
			if(diff_xy[2].magnitude < diff_xy[0].magnitude) {id += 2;}
		}
		Vector2 enfant_x_y = enfants_square[id];
		switch(id) {
		case 0: break;
		// Subtracting the parent's size converts a max-edge corner into the coordinate that puts
		// that edge on the parent's max edge.
		case 1: enfant_x_y.x -= m_parent.ComputedRect.width; break;
		case 2: enfant_x_y.y -= m_parent.ComputedRect.height; break;
		case 3: enfant_x_y.x -= m_parent.ComputedRect.width; enfant_x_y.y -= m_parent.ComputedRect.height; break;
		}
		// Same conversion as in the centre magnet: a fraction of the panel's computed size, scaled
		// to local units and rounded.
		float x = ((enfant_x_y.x-subitem_r.x)/subitem_r.width);
		float y = ((enfant_x_y.y-subitem_r.y)/subitem_r.height);
		return new Vector2(Mathf.Round(x*LocalSize.x), Mathf.Round(y*LocalSize.y));
	}
	// solve
	private void solve(ref float x, ref float xp) {
		if(x != 0.0f) {
			// Within 6.6 units of rest, speed loses an extra 10% per update, so small leftover
			// oscillations die out quickly.
			if(Mathf.Abs(x)<6.6f) {
				xp = xp*0.9f;
			}
		}
		float w0 = Mathf.Sqrt(k);
		// Damping ratio of x'' + c x' + k x = 0. Below 1 the solution oscillates, above 1 it
		// decays without overshoot, and only exactly 1 takes the critical branch (for example k =
		// 4, c = 4 gives 4/(2*2) = 1).
		float khi = c/(2.0f*Mathf.Sqrt(k));
		if(khi<1.0f) {solve_under(ref x, ref xp, w0, khi);}
		else if(khi>1.0f) {solve_over(ref x, ref xp, w0, khi);}
		else {solve_critical(ref x, ref xp, w0);}
	}

	private void solve_under(ref float x, ref float xp, float w0, float khi) {
		float delta_t = UI.DeltaTime;
		float w1 = w0*Mathf.Sqrt(1.0f-khi*khi);
		float A = x;
		// A and B fit the exact solution e^(-khi w0 t)(A cos w1 t + B sin w1 t) to the current
		// position and speed, and it is then evaluated after one delta_t.
		float B = 1.0f/w1*(khi*w0*x+xp);
		x = Mathf.Exp(-khi*w0*delta_t)*(A*Mathf.Cos(w1*delta_t)+B*Mathf.Sin(w1*delta_t));
		// Uses the x already advanced on the line above, which is the -khi*w0*x(t) term of the
		// derivative, so the two assignments must stay in this order.
		xp = -khi*w0*x+Mathf.Exp(-khi*w0*delta_t)*w1*(-A*Mathf.Sin(w1*delta_t)+B*Mathf.Cos(w1*delta_t));
	}

	private void solve_over(ref float x, ref float xp, float w0, float khi) {
		float delta_t = UI.DeltaTime;
		// The two real, negative decay rates of the overdamped case.
		float w1 = -khi*w0+w0*Mathf.Sqrt(khi*khi-1.0f);
		float w2 = -khi*w0-w0*Mathf.Sqrt(khi*khi-1.0f);
		// Solves A + B = x and A*w1 + B*w2 = xp, so the sum of the two exponentials matches the
		// current position and speed at t = 0.
		float A = x+(w1*x-xp)/(w2-w1);
		float B = -(w1*x-xp)/(w2-w1);
		x = A*Mathf.Exp(w1*delta_t)+B*Mathf.Exp(w2*delta_t);
		xp = A*w1*Mathf.Exp(w1*delta_t)+B*w2*Mathf.Exp(w2*delta_t);
	}

	private void solve_critical(ref float x, ref float xp, float w0) {
		float delta_t = UI.DeltaTime;
		float exp_t = Mathf.Exp(-w0*delta_t);
		float A = x;
		// With x(t) = (A + B t)e^(-w0 t), choosing B = xp + w0 x makes x'(0) equal the current
		// speed. The next two lines give x and x' at delta_t.
		float B = xp+w0*x;
		x = (A+B*delta_t)*exp_t;
		xp = (B-(A+B*delta_t)*w0)*exp_t;
	}
}
