/*
 * Tints a particle system's start color and plays it.
 */
using UnityEngine;

public class RageParticle : MonoBehaviour
{
	public ParticleSystem mainParticle;

	public void Init(Color color)
	{
		var main = mainParticle.main;
		main.startColor = color;
		mainParticle.Play();
	}
}
