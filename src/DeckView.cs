/*
 * Draws one deck preview: a background sprite with three fanned copies of the deck's element
 * sprite drawn over it. A locked deck hides those copies and shows a lock sprite instead. Unlock
 * fades the lock out and brings the cards back after a 0.25 s delay. It also writes the unlocked
 * flag into the shared DeckInfo and saves DeckData.
 */
using UnityEngine;
using DigitalRubyShared;

public class DeckView : FSpacer {
    public DeckView(DeckInfo deckInfo) : base(FSpacerType.Horizontal, false) {
        marginTop = Defines.GUI_SPACING * 0;
        marginBottom = Defines.GUI_SPACING * 0;
        marginLeft = Defines.GUI_SPACING * 0;
        marginRight = Defines.GUI_SPACING * 0;
        spacing = Defines.GUI_SPACING;
        autoUpdate = false;

        _deckInfo = deckInfo;

        _background = new FSprite("Deck_Preview");
        AddChild(_background);
        // Only the background takes part in the spacer layout. The card and lock sprites are added
        // afterwards as static children.
        UpdatePositions();

        // The copies are at half scale and fanned out: rotations of -10, 0 and +10 with matching x
        // offsets.
        _deck1 = new FSprite(_deckInfo.element);
        _deck1.scale = 0.5f;
        _deck1.rotation = -10;
        _deck1.x = -10;
        AddStaticChild(_deck1);

        _deck2 = new FSprite(_deckInfo.element);
        _deck2.scale = 0.5f;
        AddStaticChild(_deck2);

        _deck3 = new FSprite(_deckInfo.element);
        _deck3.scale = 0.5f;
        _deck3.rotation = 10;
        _deck3.x = 10;
        AddStaticChild(_deck3);

        // Locked cards are made fully transparent rather than left out, so UnlockDeck only has to
        // restore their alpha.
        if (!deckInfo.unlocked) {
            _deck1.alpha = 0;
            _deck2.alpha = 0;
            _deck3.alpha = 0;

            _lock = new FSprite("Lock");
            AddStaticChild(_lock);

            unlocked = false;
        }
    }

    public void Select(FSprite selectSprite) {
        AddStaticChild(selectSprite);
        selectSprite.MoveInFrontOfOtherNode(_background);
    }

    public void Unlock() {
        if (_lock != null) {
            Go.to(_lock, 0.3f, new TweenConfig().floatProp("alpha", 0, false).setDelay(0.25f));
        }

        // The 0.25 s delay matches the lock tween's delay, so the cards reappear just as the lock
        // starts fading.
        Futile.instance.StartDelayedCallback(UnlockDeck, 0.25f);

        unlocked = true;
        deckInfo.unlocked = true;
        DeckData.instance.Save();
    }

    public void UnlockDeck() {
        _deck1.alpha = 1f;
        _deck2.alpha = 1f;
        _deck3.alpha = 1f;
    }

    public DeckInfo deckInfo { get { return _deckInfo; } }
    public bool unlocked = true;
    public FNode additionalControl;

    private DeckInfo _deckInfo;
    private FSprite _background;
    private FSprite _deck1;
    private FSprite _deck2;
    private FSprite _deck3;
    private FSprite _lock;
    private float _progress;
}
