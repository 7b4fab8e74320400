/*
 * Serializable entry holding one player color, listed by ColorPalette.
 */
using System;
using UnityEngine;

[Serializable]
public class StageColor
{
	public Color playerColor;
}
