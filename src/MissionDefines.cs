/*
 * Declares mission codes and the serializable audience a mission targets.
 */
using System;
using UnityEngine;

/// <summary>
/// Values follow declaration order from zero, so MIF01 is 0, MIM01 is 17 and MID01 is 37.
/// </summary>
public enum MissionCode
{
	MIF01,
	MIF02,
	MIF03,
	MIF04,
	MIF05,
	MIF06,
	MIF07,
	MIF08,
	MIF09,
	MIF10,
	MIF11,
	MIF12,
	MIF13,
	MIF14,
	MIF15,
	MIF16,
	MIF17,
	MIM01,
	MIM02,
	MIM03,
	MIM04,
	MIM05,
	MIM06,
	MIM07,
	MIM08,
	MIM09,
	MIM10,
	MIM11,
	MIM12,
	MIM13,
	MIM14,
	MIM15,
	MIM16,
	MIM17,
	MIM18,
	MIM19,
	MIM20,
	MID01,
	MID02,
	MID03,
	MID04,
	MID05,
	MID06,
	MID08,
	MID07,
	MID09,
	MID10,
	MID11,
	MID12,
	MID13,
	MID14,
	MID15,
	MID16
};

[Serializable]
public enum MissionAudience
{
    aliens,
    humans,
    all
};
