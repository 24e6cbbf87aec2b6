/*
 * Shows a tutorial one page at a time: display_page enables the image and texts of page idpage and
 * disables all the others. on_enable must run before Update, because it caches the root item and
 * resets to the first page. The next button moves to the following page, and on the last page it
 * loads Game.Instance.m_level_to_load instead.
 */
using UnityEngine;

[System.Serializable]
//permet d'utiliser un en pour stocker les images et les infos des pages
public class TutoPage {
	public UIImage image;
	public UIText[] textes;
}

public class MenuTuto : MonoBehaviour {
	private UIRootItem root;
	public TutoPage[] pages;
	private int idpage;

	void display_page() {
		for (int i = 0; i < pages.Length; i++) {
			TutoPage tp = pages[i];
			if (i==idpage) {
				tp.image.enabled = true;
				foreach(UIText txt in tp.textes) {
					txt.enabled = true;
				}
			} else {
				tp.image.enabled = false;
				foreach(UIText txt in tp.textes) {
					txt.enabled = false;
				}
			}
		}
	}
	
	void on_enable() {
		root = this.gameObject.GetComponent<UIRootItem>();
		idpage = 0;
		display_page();
	}

	void Update() {
		if (!root.Visible)
			return;
		
		foreach (UIBaseItem item in root.m_released) {
			Debug.Log("clik on -" + item.name + "-");
			
			switch (item.name) {
				case "BoutonNextTutorial":
					if (idpage == pages.Length-1)
					{
						Application.LoadLevel(Game.Instance.m_level_to_load);
						return;
					}
					idpage = idpage + 1;
					display_page();
					break;
			}
		}
	}
}
