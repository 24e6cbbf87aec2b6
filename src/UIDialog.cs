/*
 * A message-box dialog created once and reused. ShowMessage stores the text and button labels, and
 * Apply writes them into named sub-items, one text line per '&'-separated part. Show attaches the
 * dialog to the focused root and displays it. update watches the released buttons, closes the
 * dialog and passes the pressed button to the stored callback.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Menus/Root of a Dialog")]
public class UIDialog : UIRootItem {
	// Result of dialog
	public enum RetButton {
		Middle,
		Left,
		Right
	};

	// Regular members
	private string m_Message;
	private string m_LeftButton;
	private string m_MiddleButton;
	private string m_RightButton;
	
	// Callback to caller
	private Action<RetButton> m_return;
	
	// SINGLETON object
	static private Weak<UIDialog> s_instance = null;

	private void Awake() {
	}
	
	
	/// <summary>
	/// A button with an empty label has its image disabled, hiding it.
	/// </summary>
	private void set_button(string button, string content) {
		var image = UI.SubItem<UIImage>(this, button);
		var text = UI.SubItem<UIText>(image, "button text");
		image.enabled = !string.IsNullOrEmpty(content);
		text.m_text = content;
	}
	
	public void Apply() {
		// Both lines are cleared first, so a one-line message leaves no stale second line.
		// Example: "Save?&Changes lost" sets message0 to "Save?" and message1 to "Changes lost".
		UI.SubItem<UIText>(this, "message0").m_text = string.Empty;
		UI.SubItem<UIText>(this, "message1").m_text = string.Empty;
		var messages = m_Message.Split('&');
		for (int i = 0; i < messages.Length; ++i) {
			var text = "message" + i;
			UI.SubItem<UIText>(this, text).m_text = messages[i];
		}

		set_button("button left", m_LeftButton);
		set_button("button center", m_MiddleButton);
		set_button("button right", m_RightButton);
	}

	private void close_dialog() {
		Display(false);
		Parent = null;
	}

	/// <summary>
	/// Only the first recognised released button is handled. The dialog closes before the callback
	/// runs, so a callback that calls Show again is not undone.
	/// </summary>
	protected override void update() {
		base.update ();
		
		foreach (var ui in m_released) {
			switch (ui.name) {
			case "button left":
				close_dialog();
				if (m_return != null)
					m_return(RetButton.Left);
				return;
			case "button right":
				close_dialog();
				if (m_return != null)
					m_return(RetButton.Right);
				return;
			case "button center":
				close_dialog();
				if (m_return != null)
					m_return(RetButton.Middle);
				return;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Loads and caches the "MessageBox" dialog on first use and keeps it disabled. s_focus is put
	/// back to its value before the load, whatever the load did to it.
	/// </summary>
	public static UIDialog Instance 
	{
		get 
		{
			UIDialog inst = s_instance;

			if (!inst)
			{
				UIRootItem backup = UIRootItem.s_focus;
				UI.check_loaded("MessageBox");
				inst = UI.Dialog("MessageBox");
				inst.enabled = false;
				UIRootItem.s_focus = backup;

				s_instance = inst;
			}
			
			return inst;
		}
	}

	/// <summary>
	/// The dialog takes the currently focused root as its parent.
	/// </summary>
	public void Show(Action<RetButton> action) 
	{
		m_return = action;
		Parent = UIRootItem.s_focus;
		Display(true);
	}
	
	public void ShowMessage(string message, string left, string right, Action<RetButton> action) 
	{
		m_Message = message;
		m_LeftButton = left;
		m_RightButton = right;
		m_MiddleButton = string.Empty;
		Apply();
		Show(action);
	}
	
	/// <summary>
	/// Single-button form: only the centre button, labelled "Ok", is shown, and the callback is
	/// optional.
	/// </summary>
	public void ShowMessage(string message, Action<RetButton> action = null) 
	{
		m_Message = message;
		m_LeftButton = string.Empty;
		m_RightButton = string.Empty;
		m_MiddleButton = "Ok";
		Apply();
		Show(action);
	}
}
