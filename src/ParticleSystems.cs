/*
 * A fixed set of particle emitters sharing one limit on particles alive. AddParticleEmitter hands
 * out a free emitter drawing the given element into the given layer, or null when all are busy;
 * Update advances the busy ones and frees each that has finished.
 */
using System.Collections.Generic;

public class ParticleSystems {
	private int _maxParticles;
	private List<ParticleEmitter> _emitters = new List<ParticleEmitter>();

	public ParticleSystems(int maxParticles, int maxEmitters) {
		_maxParticles = maxParticles;

		for (int i = 0; i < maxEmitters; i++) {
			_emitters.Add(null);
		}
	}

	public ParticleEmitter AddParticleEmitter(string element, FContainer layer) {
		for (int i = 0; i < _emitters.Count; i++) {
			if (_emitters[i] == null || !_emitters[i].active) {
				_emitters[i] = new ParticleEmitter(element, layer);
				return _emitters[i];
			}
		}
		return null;
	}

	public void Update(float time, float offsetX, float offsetY) {
		int particlesAlive = 0;

		foreach (ParticleEmitter emitter in _emitters) {
			if (emitter != null && emitter.active) {
				particlesAlive += emitter.particleCount;
			}
		}

		foreach (ParticleEmitter emitter in _emitters) {
			if (emitter != null && emitter.active) {
				int before = emitter.particleCount;
				particlesAlive += emitter.Update(time, offsetX, offsetY, _maxParticles - particlesAlive) - before;
			}
		}
	}
}
