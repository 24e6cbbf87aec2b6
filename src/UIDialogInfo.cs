/*
 * A waiting dialog created once from "Waiting" and reused. Show(true) attaches it to the focused
 * root and displays it, and Show(false) hides and detaches it, keeping s_focus unchanged across
 * the first load.
 */
using UnityEngine;

[AddComponentMenu("Menus/Root of a DialogInfo")]
[ExecuteInEditMode]
public class UIDialogInfo : UIRootItem {
	// SINGLETON object
	static private Weak<UIDialogInfo> s_instance = null;
	
	public static UIDialogInfo Instance 
	{
		get 
		{
			UIDialogInfo inst = s_instance;

			if (!inst)
			{
				UIRootItem backup = UIRootItem.s_focus;
				UI.check_loaded("Waiting");
				inst = UI.Item<UIDialogInfo>("Waiting");
				inst.enabled = false;
				UIRootItem.s_focus = backup;

				s_instance = inst;
			}

			return inst;
		}
	}

	public void Show(bool f_show) 
	{
		if (f_show == true)
		{
			Parent = UIRootItem.s_focus;
			Display(true);
		}
		else
		{
			Display(false);
			Parent = null;
		}
		
	}
}
