/*
 * Declares text measurement units and the origin point for placement.
 */
using UnityEngine;


public enum TextUnits { Pixels, ScreenNormalized }
public enum TextOrigin { TopLeft, TopRight, BottomLeft, BottomRight, Center }
