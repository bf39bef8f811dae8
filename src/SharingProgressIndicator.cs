/*
 * Draws a full-screen dimming overlay with a spinning progress sprite and starts fully
 * transparent. While it is on stage it updates every frame. Each update scales both children's
 * alpha from the container's alpha and advances the rotation.
 */
using UnityEngine;

public class SharingProgressIndicator : FContainer
{
	FButton _button;
	FSprite _progressIndicator;
	float _progressIndicatorProgress;
	
	public SharingProgressIndicator() : base()
	{
		_button = new FButton("Blank");
		_button.sprite.alpha = 0.75f;
		_button.sprite.color = Color.black;
		// Sized 10% past the screen, with a screen-wide expansion amount, so that the overlay and
		// its hit area cover the whole screen.
		_button.sprite.width = Futile.screen.width*1.1f;
		_button.sprite.height = Futile.screen.height*1.1f;
		_button.expansionAmount = Futile.screen.width;
		AddChild(_button);
		
		_progressIndicator = new FSprite("Progress");
		AddChild(_progressIndicator);
		
		alpha = 0;
	}
	
	public override void HandleAddedToStage()
	{
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	public void Update()
	{
		_button.alpha = 0.75f*alpha;
		_progressIndicator.alpha = alpha;
		
		// Rotation grows by 100 per unit of HiLowMain.time and is accumulated without wrapping.
		_progressIndicatorProgress += HiLowMain.time*100;
		_progressIndicator.rotation = _progressIndicatorProgress;
	}
}
