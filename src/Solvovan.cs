using UnityEngine;

namespace DORDETEC
{
	public static class Solvovan
	{
		// Each of r, g and b loses amount/255 (not below 0); alpha is kept.
		public static Color DarkColor(Color c, int amount)
		{
			float d = amount / 255f;
			return new Color(Mathf.Max(0f, c.r - d), Mathf.Max(0f, c.g - d), Mathf.Max(0f, c.b - d), c.a);
		}
	}
}
