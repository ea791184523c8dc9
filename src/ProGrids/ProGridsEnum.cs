/*
 * Defines axis bit values that can be combined for snapping, and the selectable grid length units.
 */
using UnityEngine;

namespace ProGrids
{
	public enum Axis
	{
		None,
		X = 1,
		Y = 2,
		Z = 4,
		NegX = 8,
		NegY = 16,
		NegZ = 32
	}

	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}
}
