/*
 * Draws a cross-shaped sparkle from horizontal and vertical sprites that grows, fades in and out
 * and spins over about one second. Reset lets a pooled sparkle be reused, and obsolete tells its
 * owner when it can be recycled.
 */
using System;
using UnityEngine;

public class Sparkle : FContainer
{
	public float progress;
	public bool obsolete;
	public float size;

	//Private----------------------------------------------------------------
	float _rotationSpeed;

	//public methods-------------------------------------------------------
	public Sparkle()
	{
		FSprite sparkle = new FSprite("Particles/SparkleH");
		AddChild(sparkle);
		sparkle = new FSprite("Particles/SparkleV");
		AddChild(sparkle);

		Reset();
	}

	public void Reset()
	{
		obsolete = false;
		progress = 0;
		alpha = 0f;
		scale = 0.5f;

		_rotationSpeed = NMRandom.Range(5f, 10f);
		// Flips the spin direction at random, giving 5 to 10 degrees per second either way.
		_rotationSpeed *= NMRandom.PlusMin();
	}

	public void Update(float time)
	{
		progress += time * 1f;
		alpha = Mathf.Clamp01(NMMath.C_curve(progress));
		scale = NMMath.Lerp(0.5f, 1f, NMMath.C_curve(progress));
		rotation += _rotationSpeed * time;
		
		if (progress > 1)
		{
			// Marks the sparkle done once its one-second curve has run.
			obsolete = true;
		}
	}
	//private methods------------------------------------------------------
}
