/*
 * A bright glow that grows to its size and fades out at its speed; obsolete once it has gone.
 */
using UnityEngine;

public class Flash : FSprite {
	public float size = 1.0f;
	public float speed = 1.0f;
	public bool obsolete;

	private float _progress;

	public Flash() : base("Particles/Flash") {
		shader = FShader.Additive;
		Reset();
	}

	public void Reset() {
		_progress = 0.0f;
		obsolete = false;
		alpha = 1.0f;
		scale = 0.0f;
	}

	public void Update(float time) {
		_progress += time * speed;

		scale = size * NMMath.Lerp_clamp_ease(0.25f, 1.0f, _progress, EaseMethods.easeMethodOutCubic);
		alpha = 1.0f - Mathf.Clamp01(_progress);

		if (_progress >= 1.0f) {
			obsolete = true;
		}
	}
}
