/*
 * Declares unit colour, spawn point, team and munition category enums.
 */
using UnityEngine;

[System.Serializable]
public enum UnitColor
{
	None,
	Green,
	Red
}

[System.Serializable]
public enum SpawnPoint
{
	None,
	Ground,
	Air1,
	Air2,
	Air3,
	Air4
}
[System.Serializable]
public enum Team
{
    /// <summary>
    /// None has value 0, the default of an unset Team field.
    /// </summary>
    None,
    Alien,
    Human
}

public enum MunitionCategory
{
	Basic,
	Slowing,
	Armor,
	Repulsiv
}
