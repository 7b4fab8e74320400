/*
 * A ScriptableObject asset listing stage colors, each carrying a player color.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorPalette : ScriptableObject
{
	public List<StageColor> stageColorsList = new List<StageColor>();
}
