using UnityEngine;

//
//
// UIArea
// 
//

[AddComponentMenu("Menus/Area")]
public class UIArea : UIBaseItem
{
	// The area size
	public int m_w;
	public int m_h; 
	
	//
	// variable memory
	//
	// sert à vérifier si on doit recalculer la position des éléments
	// ceux qui en dependent, en cas de modification des dimensions
	// de l'élément area
	private int mem_w;
	private int mem_h;

	//
	// get/set
	//	
	public override bool DirtyCoord
	{
		get {
			return  base.DirtyCoord 	||
				mem_w != m_w 	 		||
				mem_h != m_h;
		}

		set {
			base.DirtyCoord = value;
		}
	}
	
	public override Vector2 LocalSize
	{
		get { return new Vector2(m_w, m_h); }
	}

	//
	// Mainly used for debug purpose
	//
	protected override void on_gui() 
	{
		this.mem_w = m_w;
		this.mem_h = m_h;
		base.on_gui ();
	}

	//
	// do nothing
	// because the background have to be drawn by an UISkinItem element
	// and an area have not to be drawn
	//
	protected override void on_draw() 
	{
		return;
	}
}
