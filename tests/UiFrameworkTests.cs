/*
 * Exercises the UI layer that UiKit builds: the message dialog's focus and callbacks, the clamp
 * and snap of a sliding panel, a timed deploy animation, the page mesh cache, clicks within a
 * single frame, anchored layout, text recolouring, and a centre-snapping panel without a clipped
 * parent. Tests press, release, click and drag items through UiKit. After Engine frames they read
 * back ComputedRect, the page's just-pressed and released lists, or the cache patches.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class UiFrameworkTests
{
	[Fact]
	public void DialogButtonsAnswerTheCallbackAndGiveTheFocusBack()
	{
		TestWorld.Fresh();
		UiKit.MessageBox();
		UIRootItem main = UiKit.Page("Main");
		UIImage start = UiKit.Button(main, "start", 40, 40);
		Engine.Frame();

		UIDialog.RetButton? answer = null;
		// '&' splits the message into lines: "Really sure?" goes to message1.
		UIDialog.Instance.ShowMessage("Sure?&Really sure?", "Yes", "No", r => answer = r);
		Assert.Equal("Really sure?", UI.SubItem<UIText>(UIDialog.Instance, "message1").m_text);
		// The dialog attaches to the page being shown, which is how it takes that page's input.
		Assert.Same(main, UIDialog.Instance.Parent);
		// The left button's position is kept for later, when the one-button dialog hides it.
		Vector3 left = UiKit.Point(UI.Item("button left"));

		UiKit.Press(start);	// the dialog holds the focus: the page beneath hears nothing
		Assert.Empty(main.m_just_pressed);
		UiKit.Release(start);
		Assert.Null(answer);
		UiKit.Click(UI.Item("button right"));
		Assert.Equal(UIDialog.RetButton.Right, answer);
		Assert.False(UIDialog.Instance.enabled);
		// After an answer the dialog is disabled and detached, so input reaches the page again.
		Assert.Null(UIDialog.Instance.Parent);

		UiKit.Press(start);
		Assert.Contains(start, main.m_just_pressed);

		// one "Ok" button: left and right are hidden and cannot be hit
		UiKit.Release(start);
		UIDialog.Instance.ShowMessage("Done", r => answer = r);
		UiKit.Press(left);
		UiKit.Release(left);
		// Pressing where the hidden left button was does nothing. answer still holds Right from
		// the first dialog.
		Assert.Equal(UIDialog.RetButton.Right, answer);
		UiKit.Click(UI.Item("button center"));
		Assert.Equal(UIDialog.RetButton.Middle, answer);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DraggedPanelIsClampedThenSettlesOnACell()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Store");
		UIClippedArea view = UiKit.Item<UIClippedArea>(page, "view", 100, 100, 200, 100);
		UISlidingPanel panel = UiKit.Item<UISlidingPanel>(view, "list", 0, 0, 600, 100);
		UIImage[] cells = new UIImage[3];
		for (int i = 0; i < 3; i++) cells[i] = UiKit.Item<UIImage>(panel, "cell" + i, 200 * i, 0, 200, 100);
		Engine.Frame();

		UiKit.Drag(cells[0], new Vector2(150, 40));	// past the start: held at the origin
		// Dragging 150 to the right would move the panel past its start, so it is clamped at 0.
		Assert.Equal(Vector2.zero, panel.m_localCoord);

		UiKit.Drag(cells[0], new Vector2(-130, 0));
		Assert.Equal(-130, panel.m_localCoord.x);
		Engine.Frames(100);
		// the cell whose centre is in view lines up with the view, to the pixel the layout rounds to
		Assert.InRange(cells[1].ComputedRect.x, 99, 101);
		float settled = panel.m_localCoord.x;
		Engine.Frames(10);
		Assert.Equal(settled, panel.m_localCoord.x);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnimationDeploysAndRetractsOverItsTime()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Main");
		UIImage panel = UiKit.Item<UIImage>(page, "missions", 0, 0);
		UIAnimation anim = panel.gameObject.AddComponent<UIAnimation>();
		anim.m_ReducedPosition = new Vector2(-300, 100);
		anim.m_DeployedPosition = new Vector2(0, 100);
		anim.m_TransitionTime = 0.5f;
		Engine.Frame();
		// Before any deploy the panel sits at the reduced position, with the 100×40 default size.
		Assert.Equal(new Rect(-300, 100, 100, 40), panel.ComputedRect);
		int deployed = 0, reduced = 0;
		anim.Deployed += () => deployed++;
		anim.Reduced += () => reduced++;

		anim.deploy(true);
		float t0 = UI.CurrentTime;
		Engine.RunUntil(() => UI.CurrentTime - t0 >= 0.25f);
		// Halfway through 0.5 s, a linear move from −300 to 0 would be near −150. The range allows
		// for easing and frame steps.
		Assert.InRange(panel.ComputedRect.x, -200, -100);
		Engine.RunUntil(() => !anim.IsMoving);
		// The move ends at 0.5 s, plus up to a frame or so.
		Assert.InRange(UI.CurrentTime - t0, 0.5f, 0.55f);
		Assert.Equal(new Rect(0, 100, 100, 40), panel.ComputedRect);
		Assert.Equal(1, deployed);

		anim.deploy(false);
		Engine.RunUntil(() => !anim.IsMoving);
		Assert.Equal(-300, panel.ComputedRect.x);
		Assert.Equal(1, reduced);

		// turned back halfway: it goes on from where it is, and only the deployment ends
		anim.deploy(true);
		Engine.RunUntil(() => panel.ComputedRect.x >= -150);
		float x = panel.ComputedRect.x;
		float t1 = UI.CurrentTime;
		anim.deploy(false);
		Engine.Frame();
		// Reversed at x, the panel moves back from where it is at 300 px per 0.5 s, 600 px a
		// second.
		Assert.Equal(x - 300 * (UI.CurrentTime - t1) / 0.5f, panel.ComputedRect.x, 1.0);
		anim.deploy(true);
		Engine.RunUntil(() => !anim.IsMoving);
		Assert.Equal(0, panel.ComputedRect.x);
		Assert.Equal(2, deployed);
		// The interrupted retraction never finished, so the Reduced count stays at 1.
		Assert.Equal(1, reduced);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PageMeshCacheBatchesItemsByTextureAndRebuildsOnANewImage()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Hud");
		UIImage a = UiKit.Item<UIImage>(page, "a", 0, 0);
		UIImage b = UiKit.Item<UIImage>(page, "b", 200, 0);
		b.m_image = a.m_image;
		UIImage hidden = UiKit.Item<UIImage>(page, "hidden", 400, 0);
		hidden.m_image = a.m_image;
		hidden.enabled = false;
		UIText text = UiKit.Text(page, "score", "12:30", 0, 100);
		UIClippedArea view = UiKit.Item<UIClippedArea>(page, "view", 0, 200, 300, 100);
		Assert.Null(page.m_cache);
		Engine.Frame();

		Assert.NotNull(page.m_cache);
		Assert.NotNull(a.m_patch.m_mesh);
		Assert.Same(a.m_patch.m_mesh, b.m_patch.m_mesh);
		Assert.Same(a.m_patch.m_mesh, hidden.m_patch.m_mesh);	// a hidden item keeps its (empty) quad
		// Four vertices per quad: a, b and hidden share one texture and sit one after another in a
		// single mesh at vertex offsets 0, 4 and 8.
		Assert.Equal(new[] { 0, 4, 8 }, new[] { a.m_patch.m_offset, b.m_patch.m_offset, hidden.m_patch.m_offset });
		// "12:30" has five glyphs.
		Assert.Equal(5, text.m_patch.m_count);	// one quad a glyph
		Assert.NotSame(a.m_patch.m_mesh, text.m_patch.m_mesh);
		Assert.Equal(4, view.m_patch.m_count);	// the four strips around the clip

		b.Image = new Texture2D(100, 40);
		Engine.Frame();
		Assert.NotSame(a.m_patch.m_mesh, b.m_patch.m_mesh);
		// Given its own texture, b moves to a new mesh of its own and starts at offset 0.
		Assert.Equal(0, b.m_patch.m_offset);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClickPressedAndReleasedWithinOneFrameIsReleased()
	{
		TestWorld.Fresh();
		UIRootItem main = UiKit.Page("Main");
		UIImage start = UiKit.Button(main, "start", 40, 40);
		Input.mousePosition = UiKit.Point(start);
		Input.TapMouseButton(0);
		Engine.Frame();
		Assert.Contains(start, main.m_just_pressed);
		// A tap within one frame shows up as both pressed and released in that same frame.
		Assert.Contains(start, main.m_released);
	}

	[Fact]
	public void ChildOfAnAnchoredAreaTakesItsAnchorsAtTheFirstLayout()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Hud");
		page.m_editionRez = new Vector2(480, 640);	// the screen is 480 pixels wider: right anchors move by 480
		UIArea bar = UiKit.Item<UIArea>(page, "bar", 380, 0);
		bar.m_anchorHor = GUIHorizontalAnchor.Right;
		UIImage icon = UiKit.Item<UIImage>(bar, "icon", 10, 0, 20, 20);
		Engine.Frames(2);
		// Anchored right, the bar moves by the 480 extra pixels: 380 + 480 = 860. The icon keeps
		// its 10 offset inside it: 870.
		Assert.Equal(860, bar.ComputedRect.x);
		Assert.Equal(870, icon.ComputedRect.x);
	}

	[Fact]
	public void RecolouringATextRecoloursEveryGlyph()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Hud");
		UIText text = UiKit.Text(page, "score", "12:30", 0, 100);
		Engine.Frame();
		text.m_patch.change_colors(Color.red);
		// The colour array is a non-public field of the mesh, so it is read by reflection.
		Color[] colors = (Color[])typeof(UICache.UIMesh).GetField("tbl_colors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(text.m_patch.m_mesh);
		// Each glyph quad has 4 colours, so 5 glyphs cover 20 entries starting at the patch
		// offset.
		Assert.All(new ArraySegment<Color>(colors, text.m_patch.m_offset, 4 * text.m_patch.m_count), c => Assert.Equal(Color.red, c));
	}

	[Fact]
	public void CentreSnappingPanelOutsideAClippedAreaUpdatesWithoutError()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Store");
		UISlidingPanel panel = UiKit.Item<UISlidingPanel>(page, "list", 0, 0, 600, 100);
		panel.m_UseCenterAlgo = true;
		UiKit.Item<UIImage>(panel, "cell", 0, 0, 200, 100);
		// Three frames of layout and snapping, with no clipped area around the panel, must not
		// throw.
		Engine.Frames(3);
		Assert.Empty(Engine.Exceptions);
	}
}
