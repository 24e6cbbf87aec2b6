/*
 * Unit tests for bitmap text: one checks BitmapFont's measuring, composing and rescaling of
 * strings with kerning; one checks that a UIText's size and placement follow its text; one checks
 * that a UIText with no font still draws. Each test begins with TestWorld.Fresh(), and the first
 * two share the two-character font built by Font().
 */
using UnityEngine;
using Xunit;

public class BitmapFontTests
{
	// A 32-pixel font on a 128x128 page: 'A' and 'V', with the pair A,V kerned by -3.
	static BitmapFont Font()
	{
		BitmapFont font = new BitmapFont();
		font.m_lineHeight = 32;
		font.m_pageSize = new Vector2(128, 128);
		font.m_material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		font.m_textColor = Color.yellow;
		font.m_chars = new BitmapChar[] {
			new BitmapChar { Id = 'A', Position = new Vector2(0, 0), Size = new Vector2(20, 24), Offset = new Vector2(1, 4), XAdvance = 22 },
			new BitmapChar { Id = 'V', Position = new Vector2(32, 64), Size = new Vector2(20, 24), Offset = new Vector2(0, 4), XAdvance = 21 },
		};
		font.m_kernings = new BitmapCharKerning[] { new BitmapCharKerning { FirstChar = 'A', SecondChar = 'V', Amount = -3 } };
		return font;
	}

	[Fact]
	public void MeasuresAndComposesWithKerning()
	{
		TestWorld.Fresh();
		BitmapFont font = Font();

		// 40 is A's advance 22 kerned by -3, plus V's advance 21; VA takes no kerning, so 21 + 22
		// = 43.
		Assert.Equal(new Vector2(40, 32), font.CalculateSize("AV", 32));
		Assert.Equal(new Vector2(43, 32), font.CalculateSize("VA", 32));	// the pair is ordered

		BitmapString s = font.ComposeString("AV");
		Assert.Same(font.m_material, s.mat);
		Assert.Equal(Color.yellow, s.color);
		Assert.Equal(2, s.pos.Length);
		// uv bottom-up: 'V' sits 64 pixels below the top of the page
		Assert.Equal(new Rect(0, 1 - 24 / 128f, 20 / 128f, 24 / 128f), s.uv[0]);
		// u is V's x of 32 over the 128-pixel page, which is 0.25.
		Assert.Equal(new Rect(0.25f, 1 - 88 / 128f, 20 / 128f, 24 / 128f), s.uv[1]);

		BitmapString small = font.RescaleString(s, new Vector2(100, 50), 16);
		// Rescaling from 32 to 16 halves everything: A's offset (1, 4) becomes (0.5, 2), added to
		// the origin (100, 50), and its 20x24 box becomes 10x12.
		Assert.Equal(new Rect(100.5f, 52, 10, 12), small.pos[0]);
		Assert.Equal(new Rect(109.5f, 52, 10, 12), small.pos[1]);	// 22 - 3 = 19 pixels on at 32
		Assert.Same(s.uv, small.uv);
	}

	[Fact]
	public void UITextSizeFollowsItsText()
	{
		TestWorld.Fresh();
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		GameObject page = new GameObject("Page");
		UIRootItem root = page.AddComponent<UIRootItem>();
		root.m_editionRez = new Vector2(960, 640);
		GameObject go = new GameObject("Score Text");
		go.transform.parent = page.transform;
		UIText text = go.AddComponent<UIText>();
		text.m_font = Font();
		text.m_anchorHor = GUIHorizontalAnchor.Left;
		text.m_anchorVer = GUIVerticalAnchor.Top;
		text.m_localCoord = new Vector2(200, 100);
		text.m_text = "AV";

		Engine.Frame();
		// right hotspot: the right edge stays at x = 200
		Assert.Equal(new Rect(180, 100, 20, 16), text.ComputedRect);

		text.m_text = "AVA";
		Engine.Frame();
		// At 16 pixels, the 62-pixel run of "AVA" (22 - 3 + 21 + 22) halves to 31, so the rect's
		// left edge moves to 200 - 31 = 169.
		Assert.Equal(new Vector2(31, 16), text.LocalSize);
		Assert.Equal(new Rect(169, 100, 31, 16), text.ComputedRect);
	}

	[Fact]
	public void UITextWithoutAFontIsDrawnWithoutError()
	{
		TestWorld.Fresh();
		UIRootItem page = UiKit.Page("Hud");
		UIText text = UiKit.Text(page, "score", "AV", 0, 100);
		text.m_font = null;
		Engine.Frames(2);
		Assert.NotNull(page.m_cache);
		text.m_text = "VA";	// laid out again over its patch
		Engine.Frame();
		Assert.Empty(Engine.Exceptions);
	}
}
