/*
 * Builds a rank medal sprite, shown as a black silhouette, a partial progress wipe or a full medal
 * depending on rankState, and can hang a count banner beneath it. Show starts a timed state
 * machine that Update drives each frame: it waits out a delay, plays a sound, then fades and
 * shrinks the medal from triple size into place and fires halo and star bursts. One
 * ParticleSystems instance is created lazily by Show or Sparkle and shared by both; Update
 * advances it every frame whatever the state. The particle layers sit below and above the medal so
 * bursts draw behind it and sparkles in front.
 */
using System;
using UnityEngine;

public class Medal : FSpacer
{
	//Static
	public static int[] scoreForRank = new int[] { 50, 100, 150, 200 };
	/// <summary>
	/// Only index 1 is read here: it is the collected count that fills the progress wipe to 100%.
	/// </summary>
	public static int[] rankStatesValues = new int[] { 1, 100, 250 };

	//Private----------------------------------------------------------------
	ParticleSystems _particleSystem;
	FContainer _particleLayerBottom;
	FContainer _particleLayerTop;
	FSprite _medal;
	FRadialWipeSprite _medalProgress;
	int _rank;
	MedalStates _state;
	float _progress;
	float _scaleSource;
	float _scaleDest;
	float _delayTime;
	float _orgX;
	float _orgY;
	float _shakeTime;
	//public methods-------------------------------------------------------
	public Medal(int rank, int rankState)
		: base(FSpacerType.Vertical , false)
	{
		// Kept so Sparkle can scale its effect by rank.
		_rank = rank;

		string element = "Medal_";
		// Ranks 0 to 3 pick the art; any other value leaves the bare "Medal_" element name.
		switch (rank)
		{
			case Ranks.Bronze: element += "Bronze"; break;
			case Ranks.Silver: element += "Silver"; break;
			case Ranks.Gold: element += "Gold"; break;
			case Ranks.Diamond: element += "Diamond"; break;
		}

		// Added first so emitters on this layer draw behind the medal.
		_particleLayerBottom = new FContainer();
		AddStaticChild(_particleLayerBottom);

		_medal = new FSprite(element);
		AddChild(_medal);

		if (rankState < Rank_States.Once)
		{
			// A negative rankState draws the medal as a flat black shape.
			_medal.color = Color.black;
			_medal.shader = FShader.SolidColored;
		}

		_particleLayerTop = new FContainer();
		AddChild(_particleLayerTop);

		// Runs after the medal and top layer are added; the wipe and label below copy _medal's
		// position.
		UpdatePositions();

		//Add progress stuff
		if (rankState < Rank_States.Cleared)
		{
			// Progress is the collected count over rankStatesValues[1]: 37 of 100 gives 0.37, a
			// 37% wipe and the label "37%".
			int medalsCollected = Stats.instance.medalsCollected[rank];
			float progress = (float)medalsCollected / (float)Medal.rankStatesValues[Rank_States.Cleared];

			//Add progress meter
			_medal.color = Color.black;
			_medal.alpha = 0.5f;
			// With none collected or more than 100, no wipe is added and the medal stays black at
			// half alpha.
			if (medalsCollected > 0 &&  progress <= 1f)
			{
				_medalProgress = new FRadialWipeSprite(element, true, 0f, progress);
				_medalProgress.x = _medal.x;
				_medalProgress.y = _medal.y;
				_medalProgress.alpha = 0.6f;
				AddStaticChild(_medalProgress);
				// The medal underneath is tinted to a fixed colour at full alpha.
				_medal.color = RXColor.GetColorFromHex(0x473B80);
				_medal.alpha = 1f;
				FLabel percentLabel = new FLabel("Font", string.Format("{0}%", (int)Mathf.Round(progress * 100f)));
				percentLabel.x = _medal.x;
				percentLabel.y = _medal.y;
				percentLabel.alpha = 1f;
				percentLabel.scale = 0.7f;
				AddStaticChild(percentLabel);
			}
		}

		_state = MedalStates.Idle;
		_progress = 0f;
	}

	public void AddBanner(int collected, int rankState)
	{
		// Rank states None and Once keep the plain banner; other values also keep it.
		string element = "Medal_Banner";
		switch (rankState)
		{
			case Rank_States.None:
			case Rank_States.Once:
				break;
			case Rank_States.Cleared:
				element = "Medal_Banner_Cleared";
				break;
			case Rank_States.Complete:
				element = "Medal_Banner_Complete";
				break;
		}

		FSprite sprite = new FSprite(element);
		sprite.x = 0;
		// Places the banner's top edge at the medal's origin so it hangs below.
		sprite.y = -sprite.height * 0.5f; 
		AddStaticChild(sprite);

		// Capping at 999 keeps the count to three digits.
		collected = collected > 999 ? 999 : collected;
		FLabel label = new FLabel("Font", collected.ToString("#,##0"));
		label.alpha = 0.8f;
		label.scale = 0.6f;
		label.x = sprite.x;
		// Sits the label 8 units above the banner's bottom edge: with banner height 60 and label
		// height 20, y = -30 - 30 + 10 + 8 = -42.
		label.y = sprite.y - (sprite.height * 0.5f) + (label.textRect.height * 0.5f) + 8f;
		AddStaticChild(label);
		label.MoveToBack();

		// Moved back after the label, so the banner ends up behind its label.
		sprite.MoveToBack();
	}

	public void Show(float delay)
	{
		_delayTime = delay;
		_state = MedalStates.Delay;
		_progress = 0;
		_scaleSource = 3f;
		// The current scale is the target, so set the medal's scale before calling Show.
		_scaleDest = scale;

		alpha = 0;
		scale = _scaleSource;

		this.ListenForUpdate(this.Update);

		if (_particleSystem == null)
		{
			// Created only once; Sparkle reuses the same system.
			_particleSystem = new ParticleSystems(32, 8);
		}
	}

	public void Sparkle()
	{
		if (_particleSystem == null)
		{
			_particleSystem = new ParticleSystems(32, 8);
		}

		ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Sparkle", _particleLayerTop);
		Effects.InitEmitter_Medal_Sparkle(emitter, Vector2.zero, _medal.width * 0.5f, _rank + 1);

		// Needed so the sparkles animate even if Show was never called.
		this.ListenForUpdate(this.Update);
	}

	public void Update()
	{
		//Handle State Change
		switch (_state)
		{
			case MedalStates.Idle:
				break;

			case MedalStates.Delay:
				_progress += HiLowMain.time;
				if (_progress >= _delayTime)
				{
					SoundPlayer.instance.PlaySoundDelayed("Medal", 0.35f);
					_state = MedalStates.Dropping;
					_progress = 0;
				}
				break;

			case MedalStates.Dropping:
				// Tripling the time makes the drop take about a third of a second.
				_progress += HiLowMain.time * 3f;
				alpha = NMMath.Lerp_ease(0f, 1f, _progress, EaseMethods.easeMethodOutCubic);
				scale = NMMath.Lerp_ease(_scaleSource, _scaleDest, _progress, EaseMethods.easeMethodInCubic);
				if (_progress >= 1)
				{
					_state = MedalStates.Shake;
					_progress = 0;
					// Snaps to exact end values, since progress can overshoot 1.
					scale = _scaleDest;
					alpha = 1f;

					//Show flash
					ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particles/Rays", _particleLayerBottom);
					emitter.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Halo_Blast(emitter, Vector2.zero, 1.25f);

					emitter = _particleSystem.AddParticleEmitter("Particle", _particleLayerBottom);
					emitter.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Star_Blast(emitter, Vector2.zero, _medal.width * 0.75f);

					//Prepare to shake
					_orgX = x;
					_orgY = y;
					
					_shakeTime = 0.25f;
				}
				break;

			case MedalStates.Shake:
				_progress += HiLowMain.time;
				// Each frame jitters by up to 2 units around the saved rest position until
				// _shakeTime has passed.
				if (_progress < _shakeTime)
				{
					x = _orgX + NMRandom.Range(-2f, 2f);
					y = _orgY + NMRandom.Range(-2f, 2f);
				}
				else
				{
					x = _orgX;
					y = _orgY;
					_state = MedalStates.Done;
					_progress = 0;
				}
				break;

			case MedalStates.Done:
				break;
		}

		//Update particles
		if (_particleSystem != null) { _particleSystem.Update(HiLowMain.time, 0, 0); }
	}
	//private methods------------------------------------------------------

	public MedalStates state { get { return _state; } }
	/// <summary>
	/// Exposed so callers can poll the animation's timing alongside state.
	/// </summary>
	public float progress { get { return _progress; } }
}
