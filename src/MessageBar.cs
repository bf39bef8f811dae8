/*
 * Shows notifications one at a time in a bar that slides down from the top of the screen.
 * AddMessageToQueue fills a pooled Message and appends it. Update, called every frame by the
 * owner, takes the oldest queued message when the bar is idle and lays out its badge, header and
 * wrapped text. It then moves the message through Appearing, Showing and Disappearing before
 * returning it to the pool. The bar is a lazily created singleton; Destroy detaches it and clears
 * the instance, so the next access builds a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageBar : FContainer {
	private static MessageBar _instance;

	private FSliceSprite _background;
	private FSpacer _spacerMain;

	private FSprite _badge;

	private FSpacer _spacerText;
	private FLabelShadow _labelHeader;
	private FLabelWrap _labelText;

	public Color headerColor = Color.yellow;
	public Color textColor = Color.white;

	private enum MessageStates
	{
		Appearing,
		Showing,
		Disappearing
	}

	/// <summary>
	/// The pool starts empty; each finished message goes back into it for reuse.
	/// </summary>
	private ObjectPool<Message> _messagePool = new ObjectPool<Message>(() => new Message(), 0);
	private List<Message> _messageQueue = new List<Message>();

	/// <summary>
	/// The message now on screen; null while the bar is idle.
	/// </summary>
	private Message _message;
	private float _startY;
	private float _endY;

	private class Message
	{
		public string header;
		public string text;
		public string badgeElement;
		public float badgeScale;
		public string challengeId;
		public float time;
		public MessageStates state;
		public float progress;
	}

	/// <summary>
	/// Private, so the bar is only built through instance.
	/// </summary>
	private MessageBar()
	{
		_spacerMain = new FSpacer(FSpacerType.Horizontal, false);
		_spacerMain.autoUpdate = false;
		_spacerMain.marginBottom = Defines.GUI_SPACING;
		_spacerMain.marginTop = Defines.GUI_SPACING;

		_background = new FSliceSprite("Blank", Futile.screen.width, 100.0f, 0.0f, 30.0f, 0.0f, 30.0f);
		_background.color = Color.black;
		_background.alpha = 0.5f;
		_spacerMain.AddStaticChild(_background);

		_badge = new FSprite("Blank");
		_spacerMain.AddChild(_badge);

		_spacerText = new FSpacer(FSpacerType.Vertical, false);
		_spacerText.autoUpdate = false;
		_spacerText.spacing = Defines.GUI_SPACING;
		_spacerMain.AddChild(_spacerText);

		_labelHeader = new FLabelShadow("Font", "TEMP");
		_labelHeader.color = Defines.HEADER_TEXT_COLOR;
		_labelHeader.anchorX = 0.0f;
		_labelHeader.scale = 0.8f;
		_spacerText.AddChild(_labelHeader);

		FTextParams bodyParams = new FTextParams();
		bodyParams.lineHeightOffset = 0.0f;
		_labelText = new FLabelWrap("Font", "TEMP", Futile.screen.width, bodyParams);
		_labelText.anchorX = 0.0f;
		_labelText.scale = 0.8f;
		_spacerText.AddChild(_labelText);
	}

	public void Destroy()
	{
		RemoveFromContainer();
		_instance = null;
	}

	public bool IsMessageOpen()
	{
		// A message that is sliding out already counts as closed.
		return _message != null && (_message.state == MessageStates.Appearing || _message.state == MessageStates.Showing);
	}

	public int GetQueueLength()
	{
		return _messageQueue.Count;
	}

	/// <summary>
	/// challengeId is always cleared, and time is how many seconds the message stays fully shown (3
	/// by default).
	/// </summary>
	public void AddMessageToQueue(string header, string text, string badgeElement, float badgeScale, float time = 3.0f)
	{
		Message message = _messagePool.GetObject();
		message.header = header;
		message.text = text;
		message.badgeElement = badgeElement;
		message.badgeScale = badgeScale;
		message.challengeId = null;
		message.time = time;
		message.state = MessageStates.Appearing;
		message.progress = 0.0f;

		_messageQueue.Add(message);
	}

	public void Update(float time)
	{
		if (_message != null)
		{
			switch (_message.state)
			{
				case MessageStates.Appearing:
					// Progress grows five units per second, so sliding in and sliding out each
					// take 0.2 s.
					_message.progress += time * 5.0f;
					this.y = Mathf.Lerp(_startY, _endY, NMMath.EaseOutSine(_message.progress));
					if (_message.progress >= 1.0f) {
						_message.state = MessageStates.Showing;
						_message.progress = 0.0f;
					}
					break;
				case MessageStates.Showing:
                    _message.time -= time;
                    this.y = _endY;
                    if (_message.time <= 0.0f) {
						_message.state = MessageStates.Disappearing;
						_message.progress = 0.0f;
					}
					break;
				case MessageStates.Disappearing:
					_message.progress += time * 5.0f;
					this.y = Mathf.Lerp(_endY, _startY, NMMath.EaseInSine(_message.progress));
					if (_message.progress >= 1.0f) {
						// The contents are detached and the message is recycled. The next queued
						// message starts on the following Update, because this frame's branch has
						// already run.
						_spacerMain.RemoveFromContainer();
						_messagePool.PutObject(_message);
						_message = null;
					}
					break;
			}
		}
		else if (_messageQueue.Count > 0) {
			// Messages are shown in the order they were queued.
			_message = _messageQueue[0];
			_messageQueue.Remove(_message);

			AddChild(_spacerMain);

			_badge.SetElementByName(_message.badgeElement);
			_badge.scale = _message.badgeScale;

			// The text gets the screen width minus the badge, three spacings and five units. The
			// labels are then left-aligned five units in and raised three units after their column
			// is laid out.
			float maxTextWidth = Futile.screen.width - _badge.width - Defines.GUI_SPACING * 3 - 5;

			_labelText.maxLineWidth = maxTextWidth;
			_labelText.text = _message.text;
			_labelHeader.text = _message.header;
			_spacerText.UpdatePositions();
			_spacerText.width = maxTextWidth;
			_labelText.x = -_spacerText.width * 0.5f + 5.0f;
			_labelHeader.x = -_spacerText.width * 0.5f + 5.0f;
			_labelText.y += 3.0f;
			_labelHeader.y += 3.0f;
			_spacerMain.UpdatePositions();
			_spacerText.x = _badge.x + _badge.width * 0.5f + _spacerText.width * 0.5f + Defines.GUI_SPACING;

			_background.width = Futile.screen.width;
			_background.height = _spacerMain.height;

			_startY = Futile.screen.halfHeight;
			// Showing lowers the bar from the screen's top edge by half the background's height.
			_endY = Futile.screen.halfHeight - _background.height * 0.5f;

			this.y = _startY;
		}
	}

	public static MessageBar instance {
		get {
			if (_instance == null) {
				_instance = new MessageBar();
			}
			return _instance;
		}
	}
}
