using UnityEngine;
using System;

namespace SimpleSprite {
	/// <summary>
	/// One named frame animation. The frames lie on a grid of the texture, read row by row from
	/// the top row.
	/// </summary>
	[Serializable]
	public class SpriteSheet {
		public string m_Name;
		public Texture m_Texture;
		public int m_Columns = 1;
		public int m_Rows = 1;
		public int m_FrameCount = 1;
		public float m_FramesPerSecond = 30f;
		public SpriteAlphaMode m_AlphaMode;

		/// <summary>
		/// Seconds to play every frame once; a play position of Duration or more shows the last frame.
		/// </summary>
		public float Duration {
			get { return m_FrameCount / m_FramesPerSecond; }
		}
	}
}
