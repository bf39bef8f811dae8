/*
 * Shows a poker chip as a tilted chip sprite over a dark, translucent, offset copy that serves as
 * its shadow, inside a square spacer. Reset prepares it for reuse with a random tilt. Collect
 * records a start height and a target 1.5 chip heights higher. Update then raises and straightens
 * the chip, fades the shadow, grows it slightly and sets obsolete. Screen y is gameY minus the
 * caller's offset.
 */
using UnityEngine;

public class Chip : FSpacer 
{
	private FSprite _chipShadow;
	private FSprite _chip;

	public float gameY;

	private bool _collecting;
	private float _collectStartY;
	private float _collectEndY;
	private float _collectRotationStart;

	private float _progress;

	public bool obsolete;

	public Chip()
		:base(FSpacerType.Vertical, false)
	{
		autoUpdate = false;

		_chipShadow = new FSprite("Chip");
		_chipShadow.color = Color.black;
		_chipShadow.alpha = 0.2f;
		_chipShadow.x = 2.0f;
		_chipShadow.y = -2.0f;
		AddStaticChild(_chipShadow);

		_chip = new FSprite("Chip");
		_chip.rotation = 20;
		AddStaticChild(_chip);

		// Both sides use the sprite height, making the spacer square.
		width = _chip.height;
		height = _chip.height;
	}

	public void Reset()
	{
		_chip.rotation = NMRandom.Range(-20, 20);

		scale = 1.0f;

		_chipShadow.alpha = 0.2f;

		_collecting = false;
		_progress = 0;

		obsolete = false;
	}

	public void Collect()
	{
		_collecting = true;

		_collectStartY = gameY;
		_collectEndY = gameY + _chip.height * 1.5f;
		_collectRotationStart = _chip.rotation;
	}

	public void Update(float time, float offsetY)
	{
		if (_collecting)
		{
			// At 1.5 per second the rise lasts about 0.67 s, and obsolete is set at 1.2, about 0.8
			// s.
			_progress += time * 1.5f;

			// The shadow fades over the first fifth of progress, since progress * 5 reaches 1 at
			// 0.2.
			_chipShadow.alpha = NMMath.Lerp_clamp_ease(0.2f, 0f, _progress * 5, EaseMethods.easeMethodLinear);

			if (_progress <= 1f)
			{
				gameY = NMMath.Lerp_ease(_collectStartY, _collectEndY, _progress, EaseMethods.easeMethodInOutBack);

				_chip.rotation = NMMath.Lerp_ease(_collectRotationStart, 0, _progress, EaseMethods.easeMethodLinear);
			}
			else
			{
				// After the rise, scale grows from 1 toward 1.2 as progress goes from 1.0 to 1.1.
				scale = NMMath.Lerp_ease(1.0f, 1.2f, ((_progress - 1f) * 10), EaseMethods.easeMethodLinear);
			}

			if (_progress >= 1.2f)
			{
				obsolete = true;
			}
		}

		y = gameY - offsetY;   
	}
}
