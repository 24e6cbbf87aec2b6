/*
 * Weapon variant that, whenever its team color changes, swaps the cannon and support sprite sheets
 * for the library entries named "cannon-" and "support-" followed by the membership's color
 * string.
 */
using UnityEngine;

public class HumanStandard : Weapon {

	private Sprite m_SupportSprite;
	private Sprite m_CannonSprite;
	
	protected override void Awake()	{
		// Must run first, because the base Awake finds Cannon and Support.
		base.Awake();
		
		m_SupportSprite = Support.GetComponentInChildren<Sprite>();
		m_CannonSprite = Cannon.GetComponentInChildren<Sprite>();
	}

	protected override void UpdateSprites()	{
		SimpleSprite.SpriteSheet cannonSpriteSheet = Library.GetSpriteSheet("cannon-" + Membership.ColorString);
		SimpleSprite.SpriteSheet supportSpriteSheet = Library.GetSpriteSheet("support-" + Membership.ColorString);

		m_CannonSprite.SpriteSheet = cannonSpriteSheet;
		m_SupportSprite.SpriteSheet = supportSpriteSheet;
	}
}
