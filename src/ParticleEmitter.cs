/*
 * One emitter of a ParticleSystems: while its duration lasts (-1: for ever) it spawns sprites of
 * its element into its layer at emissionRate, up to maxParticles alive. Each particle lives for
 * its lifespan and moves by emitterType: Gravity (speed along angle, pulled by gravity and the
 * radial and tangential accelerations), Linear (out from its spawn point along angle, the
 * distance eased by moveEaseMethod) or Radial (circling the source from maxRadius in to
 * minRadius). Size, colour (start to finish, or cycling through the hues) and rotation are eased
 * over the lifespan. The public fields are set by the presets in Effects after the system hands
 * the emitter out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Live particles sit in _particles and dead ones are recycled through _freeParticles, so a new
/// Particle and sprite are made only when no freed one is left.
/// </summary>
public class ParticleEmitter {
	public ParticleTypes emitterType;
	public EmitterSpawnTypes spawnType;
	public FShader shader = FShader.Normal;

	public float duration;
	public int maxParticles;
	public float emissionRate;
	/// <summary>
	/// Fractional particles owed: emissionRate × time builds it up and each spawn takes 1 off, so
	/// the remainder carries over to the next frame.
	/// </summary>
	public float emitCounter;
	public float elapsedTime;
	public int particleCount;

	public float particleLifespan;
	public float particleLifespanVariance;

	public Vector2 sourcePosition;
	public Vector2 sourcePositionVariance;

	public float angle;
	public float angleVariance;
	public float speed;
	public float speedVariance;
	public EaseMethods moveEaseMethod;

	public Vector2 gravity;
	public float radialAcceleration;
	public float radialAccelVariance;
	public float tangentialAcceleration;
	public float tangentialAccelVariance;

	public float maxRadius;
	public float maxRadiusVariance;
	public float minRadius;
	/// <summary>
	/// Degrees per second. It swings a Radial particle around the source and, with
	/// RotationTypes.PerSecond, also turns its sprite.
	/// </summary>
	public float rotatePerSecond;
	public float rotatePerSecondVariance;

	public float startParticleSize;
	public float startParticleSizeVariance;
	public float finishParticleSize;
	public float finishParticleSizeVariance;
	public EaseMethods particleSizeEaseMethod;

	public ColorTypes colorTypes;
	public Color startColor;
	public Color startColorVariance;
	public Color finishColor;
	public Color finishColorVariance;
	public EaseMethods colorEaseMethod;
	public bool fadeParticlesIn;

	public float hslProgress;
	public float hslProgressVariance;
	public float hslSpeed;
	public float hslSpeedVariance;
	public float saturation;
	public float saturationVariance;
	public float lumination;
	public float luminationVariance;

	public RotationTypes rotationType;
	public float rotationStart;
	public float rotationStartVariance;
	public float rotationEnd;
	public float rotationEndVariance;
	public EaseMethods rotationEaseMethod;

	private string _element;
	private FContainer _layer;
	private bool _active;
	private List<Particle> _particles = new List<Particle>();
	private List<Particle> _freeParticles = new List<Particle>();

	private class Particle {
		public FSprite sprite;
		public float age;
		public float lifespan;
		public Vector2 position;
		public Vector2 spawnPosition;
		/// <summary>
		/// A unit vector for Linear motion, but the velocity itself for Gravity.
		/// </summary>
		public Vector2 direction;
		public float distance;
		public float radialAcceleration;
		public float tangentialAcceleration;
		public float radialAngle;
		public float radius;
		public float radiusDelta;
		public float rotatePerSecond;
		public float startSize;
		public float finishSize;
		public Color startColor;
		public Color finishColor;
		public float hue;
		public float hueSpeed;
		public float saturation;
		public float lumination;
		public float startRotation;
		public float finishRotation;
	}

	public ParticleEmitter(string element, FContainer layer) {
		_element = element;
		_layer = layer;
		_active = true;
	}

	// Returns how many particles it has alive afterwards; it spawns no more than particlesAllowed.
	public int Update(float time, float offsetX, float offsetY, int particlesAllowed) {
		// Walks backward so RemoveAt doesn't shift particles not yet visited; a dead particle's
		// sprite leaves the layer and its record waits for reuse.
		for (int i = _particles.Count - 1; i >= 0; i--) {
			Particle particle = _particles[i];

			if (!UpdateParticle(particle, time)) {
				particle.sprite.RemoveFromContainer();
				_particles.RemoveAt(i);
				_freeParticles.Add(particle);
			}
		}

		// Checked before elapsedTime grows this frame, so duration 0 never emits.
		bool emitting = duration < 0.0f || elapsedTime < duration;

		if (emitting && emissionRate > 0.0f) {
			// The counter only builds up while there is room, so an emitter at its cap doesn't
			// save up a burst for when particles die.
			if (_particles.Count < maxParticles && particlesAllowed > 0) {
				emitCounter += emissionRate * time;
			}

			// For example, emissionRate 30 over a 0.05 s frame adds 1.5: one particle spawns and
			// 0.5 waits, unless maxParticles or particlesAllowed runs out first.
			while (emitCounter >= 1.0f && _particles.Count < maxParticles && particlesAllowed > 0) {
				AddParticle();
				emitCounter -= 1.0f;
				particlesAllowed--;
			}
		}
		elapsedTime += time;

		foreach (Particle particle in _particles) {
			// Particle positions stay unshifted; the offset is subtracted only from where each
			// sprite is drawn.
			particle.sprite.x = particle.position.x - offsetX;
			particle.sprite.y = particle.position.y - offsetY;
		}
		particleCount = _particles.Count;

		// Goes inactive once emitting is over and the last particle has died, and stays inactive.
		if (!emitting && particleCount == 0) {
			_active = false;
		}

		return particleCount;
	}

	private void AddParticle() {
		Particle particle;

		if (_freeParticles.Count > 0) {
			particle = _freeParticles[_freeParticles.Count - 1];
			_freeParticles.RemoveAt(_freeParticles.Count - 1);
		} else {
			particle = new Particle();
			particle.sprite = new FSprite(_element);
		}

		particle.age = 0.0f;
		// At least 0.01 s, since the lifespan divides both age and the radius span.
		particle.lifespan = Mathf.Max(0.01f, Vary(particleLifespan, particleLifespanVariance));

		if (spawnType == EmitterSpawnTypes.Circle) {
			float spawnAngle = NMRandom.Float(2.0f * Mathf.PI);
			// Circle spawns put the particle on the edge of an ellipse whose radii are the two
			// variances; otherwise each axis varies on its own within its variance.
			particle.position = new Vector2(sourcePosition.x + Mathf.Cos(spawnAngle) * sourcePositionVariance.x, sourcePosition.y + Mathf.Sin(spawnAngle) * sourcePositionVariance.y);
		} else {
			particle.position = new Vector2(Vary(sourcePosition.x, sourcePositionVariance.x), Vary(sourcePosition.y, sourcePositionVariance.y));
		}
		particle.spawnPosition = particle.position;

		float moveAngle = Vary(angle, angleVariance) * Mathf.Deg2Rad;
		float moveSpeed = Vary(speed, speedVariance);
		particle.direction = new Vector2(Mathf.Cos(moveAngle), Mathf.Sin(moveAngle));
		// Linear travel over the whole life: speed 100 with a 0.5 s lifespan gives 50 units.
		particle.distance = moveSpeed * particle.lifespan;
		if (emitterType == ParticleTypes.Gravity) {
			particle.direction = particle.direction * moveSpeed;
		}
		particle.radialAcceleration = Vary(radialAcceleration, radialAccelVariance);
		particle.tangentialAcceleration = Vary(tangentialAcceleration, tangentialAccelVariance);

		// The orbit's starting angle is drawn from angle and angleVariance again, separately from
		// the move direction.
		particle.radialAngle = Vary(angle, angleVariance);
		particle.radius = Vary(maxRadius, maxRadiusVariance);
		// Shrink rate that brings the radius to minRadius at the end of the life: 200 down to 50
		// over 1.5 s is 100 per second.
		particle.radiusDelta = (particle.radius - minRadius) / particle.lifespan;
		particle.rotatePerSecond = Vary(rotatePerSecond, rotatePerSecondVariance);

		particle.startSize = Mathf.Max(0.0f, Vary(startParticleSize, startParticleSizeVariance));
		particle.finishSize = Mathf.Max(0.0f, Vary(finishParticleSize, finishParticleSizeVariance));

		particle.startColor = Vary(startColor, startColorVariance);
		particle.finishColor = Vary(finishColor, finishColorVariance);
		particle.hue = Vary(hslProgress, hslProgressVariance);
		particle.hueSpeed = Vary(hslSpeed, hslSpeedVariance);
		particle.saturation = Mathf.Clamp01(Vary(saturation, saturationVariance));
		particle.lumination = Mathf.Clamp01(Vary(lumination, luminationVariance));

		particle.startRotation = Vary(rotationStart, rotationStartVariance);
		particle.finishRotation = Vary(rotationEnd, rotationEndVariance);

		particle.sprite.shader = shader;
		_layer.AddChild(particle.sprite);
		_particles.Add(particle);

		// Runs once with no time passed, so a recycled sprite starts with its scale, colour and
		// rotation for t = 0 rather than values left from its previous life.
		UpdateParticle(particle, 0.0f);
	}

	private bool UpdateParticle(Particle particle, float time) {
		particle.age += time;
		// A false return tells Update to retire the particle.
		if (particle.age >= particle.lifespan) {
			return false;
		}

		float t = particle.age / particle.lifespan;

		switch (emitterType) {
			case ParticleTypes.Gravity:
				Vector2 radial = particle.position - sourcePosition;
				float length = Mathf.Sqrt(radial.x * radial.x + radial.y * radial.y);
				// Unit vector from the source to the particle, zero when they coincide so nothing
				// divides by zero; tangential is it turned a quarter turn counterclockwise.
				radial = length > 0.0f ? radial * (1.0f / length) : Vector2.zero;
				Vector2 tangential = new Vector2(-radial.y, radial.x);
				Vector2 acceleration = radial * particle.radialAcceleration + tangential * particle.tangentialAcceleration + gravity;
				// Velocity changes before position, so each step moves with the velocity already
				// updated this frame.
				particle.direction = particle.direction + acceleration * time;
				particle.position = particle.position + particle.direction * time;
				break;
			case ParticleTypes.Linear:
				// Position is a function of t alone, so the frame rate doesn't change the path.
				particle.position = particle.spawnPosition + particle.direction * NMMath.Lerp_clamp_ease(0.0f, particle.distance, t, moveEaseMethod);
				break;
			case ParticleTypes.Radial:
				particle.radialAngle += particle.rotatePerSecond * time;
				particle.radius -= particle.radiusDelta * time;
				if (particle.radius < minRadius) {
					return false;
				}
				float radians = particle.radialAngle * Mathf.Deg2Rad;
				// The offset is subtracted: with radius 100 and radialAngle 0 the particle sits
				// 100 units left of the source.
				particle.position = new Vector2(sourcePosition.x - Mathf.Cos(radians) * particle.radius, sourcePosition.y - Mathf.Sin(radians) * particle.radius);
				break;
		}

		FSprite sprite = particle.sprite;
		sprite.scale = NMMath.Lerp_clamp_ease(particle.startSize, particle.finishSize, t, particleSizeEaseMethod);

		float alpha;
		if (colorTypes == ColorTypes.HSL) {
			particle.hue += particle.hueSpeed * time;
			sprite.color = ColorFromHsl(particle.hue, particle.saturation, particle.lumination);
			alpha = 1.0f;
		} else {
			float colorT = NMMath.Lerp_clamp_ease(0.0f, 1.0f, t, colorEaseMethod);
			Color color = Color.Lerp(particle.startColor, particle.finishColor, colorT);
			// The colour goes to the sprite opaque and its alpha is set on its own, so the fade-in
			// can scale it.
			sprite.color = new Color(color.r, color.g, color.b);
			alpha = color.a;
		}
		if (fadeParticlesIn) {
			// Ramps alpha over the first tenth of the life: at t = 0.05 it is halved.
			alpha *= Mathf.Clamp01(t * 10.0f);
		}
		sprite.alpha = alpha;

		if (rotationType == RotationTypes.PerSecond) {
			// PerSecond spins steadily with age and ignores rotationEnd and its easing.
			sprite.rotation = particle.startRotation + particle.rotatePerSecond * particle.age;
		} else {
			sprite.rotation = NMMath.Lerp_clamp_ease(particle.startRotation, particle.finishRotation, t, rotationEaseMethod);
		}

		return true;
	}

	private static float Vary(float value, float variance) {
		return value + variance * NMRandom.Range(-1.0f, 1.0f);
	}

	/// <summary>
	/// Each channel varies on its own and is clamped to 0..1.
	/// </summary>
	private static Color Vary(Color color, Color variance) {
		return new Color(
			Mathf.Clamp01(Vary(color.r, variance.r)),
			Mathf.Clamp01(Vary(color.g, variance.g)),
			Mathf.Clamp01(Vary(color.b, variance.b)),
			Mathf.Clamp01(Vary(color.a, variance.a)));
	}

	private static Color ColorFromHsl(float hue, float saturation, float lumination) {
		// Wraps hue into 0..1, so -0.25 becomes 0.75.
		hue = hue - Mathf.Floor(hue);

		float q = lumination < 0.5f ? lumination * (1.0f + saturation) : lumination + saturation - lumination * saturation;
		float p = 2.0f * lumination - q;

		// Red, green and blue read the hue a third of a turn ahead, on it, and a third behind:
		// saturation 1 and lumination 0.5 give q = 1 and p = 0, and hue 0 comes out as pure red.
		return new Color(HueToChannel(p, q, hue + 1.0f / 3.0f), HueToChannel(p, q, hue), HueToChannel(p, q, hue - 1.0f / 3.0f));
	}

	/// <summary>
	/// Wraps t once into 0..1, then ramps up from p to q over the first sixth, holds q to one half,
	/// ramps back down by two thirds and holds p after that.
	/// </summary>
	private static float HueToChannel(float p, float q, float t) {
		if (t < 0.0f) {
			t += 1.0f;
		}
		if (t > 1.0f) {
			t -= 1.0f;
		}
		if (t < 1.0f / 6.0f) {
			return p + (q - p) * 6.0f * t;
		}
		if (t < 0.5f) {
			return q;
		}
		if (t < 2.0f / 3.0f) {
			return p + (q - p) * (2.0f / 3.0f - t) * 6.0f;
		}
		return p;
	}

	public bool active { get { return _active; } }
}
