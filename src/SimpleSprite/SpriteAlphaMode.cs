/*
 * Declares serializable ways a sprite's alpha channel can be laid out.
 */
using UnityEngine;
using System;

namespace SimpleSprite {
	[Serializable]
	public enum SpriteAlphaMode {
		rgba,
		alpha_horizontal,
		alpha_vertical,
		alpha_separated
	}
}
