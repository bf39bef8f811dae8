/*
 * A sprite thrown with a speed and spin that, after its delay, falls under gravity and leaves its
 * container once it has dropped below the screen.
 */
using UnityEngine;

public class GravitySprite : FSprite {
	private float _gravity = 800.0f;
	private float _speedX;
	private float _speedY;
	private float _rotationSpeed;
	private float _delay;

	public GravitySprite(string element) : base(element) {
	}

	public void Move(float speedX, float speedY, float rotationSpeed, float delay) {
		_speedX = speedX;
		_speedY = speedY;
		_rotationSpeed = rotationSpeed;
		_delay = delay;

		ListenForUpdate(HandleUpdate);
	}

	private void HandleUpdate() {
		float time = HiLowMain.time;

		if (_delay > 0.0f) {
			_delay -= time;
			return;
		}

		_speedY -= _gravity * time;

		x += _speedX * time;
		y += _speedY * time;
		rotation += _rotationSpeed * time;

		if (y + height * 0.5f < -Futile.screen.halfHeight) {
			RemoveListenForUpdate();
			RemoveFromContainer();
		}
	}
}
