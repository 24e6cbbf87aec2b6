using UnityEngine;

/// <summary>
/// GUI transformer<br/>
/// Tool class for automatic GUI scaling depending on screen resolution
/// </summary>
public class GUITransformer : MonoBehaviour {
	
	#region Private Variables
	private static float				m_uiResScaleFactor;
	private static Vector2				m_nativeUIResolution;
	private static Rect				m_screen_rect;
	#endregion
	
	#region Public Properties
	/// <summary>
	/// Must be set before any transform; the scale is the smaller of the width and height ratios,
	/// so the layout keeps its aspect and fits. Example: 1920x1080 native on 1280x1024 gives
	/// min(0.667, 0.948) = 0.667.
	/// </summary>
	public static Vector2 NativeResolution {
		get { return m_nativeUIResolution; }
		set {
			m_nativeUIResolution = value;
			
			float w_ratio = Screen.width / m_nativeUIResolution.x;
			float h_ratio = Screen.height / m_nativeUIResolution.y;
			
			m_uiResScaleFactor = w_ratio;
			if(h_ratio < w_ratio)
				m_uiResScaleFactor = h_ratio;
			
			// The screen rect is captured at set time and does not track later resolution changes.
			m_screen_rect = new Rect (0, 0, Screen.width, Screen.height);
		}
	}
	#endregion
	
	#region Public Interface	
	/// <summary>
	/// Transform GUIStyle's font size
	/// </summary>
	/// <returns>
	/// transformed style
	/// </returns>
	/// <param name='_guiStyle'>
	/// GUIStyle to transform
	/// </param>
	public static GUIStyle TransformFontSize (GUIStyle _guiStyle)
	{
		GUIStyle scaledStyle = new GUIStyle(_guiStyle);
		scaledStyle.fontSize = (int)(_guiStyle.fontSize * m_uiResScaleFactor);
		
		return scaledStyle;
	}
	
	/// <summary>
	/// Transform Rect defined according to the natif resolution
	/// </summary>
	/// <returns>
	/// The scaled rect.
	/// </returns>
	/// <param name='_rect'>
	/// Rect to transform
	/// </param>
	public static Rect TransformRect (Rect _rect)
	{
		return new Rect(_rect.x * m_uiResScaleFactor, _rect.y * m_uiResScaleFactor,
			_rect.width * m_uiResScaleFactor, _rect.height * m_uiResScaleFactor);
	}
	
	/// <summary>
	/// Transform rectangle according to the native resolution and anchors
	/// </summary>
	/// <returns>
	/// The transformed rect.
	/// </returns>
	/// <param name='_rect'>
	/// Rect to transform
	/// </param>
	/// <param name='_horizontalAnchor'>
	/// Horizontal anchor
	/// </param>
	/// <param name='_verticalAnchor'>
	/// Vertical anchor
	/// </param>
	public static Rect TransformRect (Rect _rect, GUIHorizontalAnchor _horizontalAnchor, GUIVerticalAnchor _verticalAnchor)
	{
		return TransformRect(_rect, _horizontalAnchor, _verticalAnchor, m_screen_rect);
	}
	
	/// <summary>
	/// Transform rectangle for a given area, according to the native resolution and anchors
	/// </summary>
	/// <returns>
	/// The transformed rect.
	/// </returns>
	/// <param name='_rect'>
	/// Rect to transform
	/// </param>
	/// <param name='_horizontalAnchor'>
	/// Horizontal anchor
	/// </param>
	/// <param name='_verticalAnchor'>
	/// Vertical anchor
	/// </param>
	/// <param name='_innerRect'>
	/// The area in which the rect is to be located 
	/// </param>
	public static Rect TransformRect (Rect _rect, GUIHorizontalAnchor _horizontalAnchor, GUIVerticalAnchor _verticalAnchor, Rect _innerRect)
	{
		Vector2 itemOuterSize = new Vector2(
			_rect.width * m_uiResScaleFactor, _rect.height * m_uiResScaleFactor);
		
		float x = 0;
		float y = 0;
		
		switch(_horizontalAnchor)
		{
		case GUIHorizontalAnchor.Left:
			x = _rect.x * m_uiResScaleFactor;
			break;
		case GUIHorizontalAnchor.Right:
			// The gap to the native right edge is kept, scaled, from the right edge of the inner
			// area.
			x = _innerRect.width - (m_nativeUIResolution.x - _rect.xMax) * m_uiResScaleFactor - itemOuterSize.x;
			break;
		case GUIHorizontalAnchor.Center:
			// The offset from the native centre is scaled and applied around the centre of the
			// inner area.
			x =  (_innerRect.width / 2) - (m_nativeUIResolution.x / 2 - (_rect.x + (_rect.width/2))) * m_uiResScaleFactor - itemOuterSize.x / 2;
			break;
		}
		
		switch(_verticalAnchor)
		{
		case GUIVerticalAnchor.Top:
			y =  (_rect.y)* m_uiResScaleFactor;
			break;
		case GUIVerticalAnchor.Bottom:
			// The gap to the native bottom edge is kept, scaled.
			y =  _innerRect.height - (m_nativeUIResolution.y - _rect.yMax)* m_uiResScaleFactor - itemOuterSize.y;
			break;
		case GUIVerticalAnchor.Center:
			y =  (_innerRect.height / 2) - (m_nativeUIResolution.y / 2 - (_rect.y + (_rect.height/2)))* m_uiResScaleFactor - itemOuterSize.y / 2;
			break;
		}
		
		return  new Rect(x, y, itemOuterSize.x, itemOuterSize.y);		
	}
	
	#endregion
}
