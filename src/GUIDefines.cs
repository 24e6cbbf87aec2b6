/*
 * Declares separate horizontal and vertical anchor enums.
 */
using UnityEngine;

public enum GUIHorizontalAnchor
{
    Left,
    Right,
    /// <summary>
    /// Center is 2 here but 1 in GUIVerticalAnchor, so numeric values don't carry across.
    /// </summary>
    Center
}

public enum GUIVerticalAnchor
{
    Top,
    Center,
    Bottom
}
