/*
 * Runs a scrolling hi-low card game in which the player taps the card in the next row that
 * connects to the current match card, while the stack of rows scrolls down toward a game-over
 * line. StartNewGame returns every pooled object and resets counters. Intro then deals the first
 * match card, fills the screen with rows and waits; StartPlaying lets Update scroll. Each frame,
 * Update advances _offsetY (screen y = game y minus _offsetY), spawns rows above the screen
 * through CreateNewRows and recycles objects that have left the screen. HandleSingleTouchBegan
 * either advances the match card through SwitchToNewMatchCard or ends the game, with
 * _rows.objects[0] as the match card's row and [1] as the row to choose from.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class HiLowGame : FContainer {

    public const string screenshotName = "hilow.png";

    #region Fields

    private bool _screenshotMade;

    /// <summary>
    /// Seconds allowed between matches for the combo to continue; Update and HandleSingleTouchBegan
    /// recompute it as Lerp(1, 0.5, combo/7), so combo 0 gives 1s and combo 7 or more gives 0.5s.
    /// </summary>
    private float _comboTime = 0.75f;

    private GameStates _state;

    private ObjectPool< ScoreMarker > _deckMarkers;

    private ObjectPool< CardSprite > _cardSprites = new ObjectPool< CardSprite >(() =>
        new CardSprite(), 20
    );

    private ObjectPool< Floater > _floaters = new ObjectPool< Floater >(() =>
        new Floater(), 0
    );

    private ObjectPool< Sparkle > _sparkles = new ObjectPool< Sparkle >(() =>
        new Sparkle(), 10
    );

    private ObjectPool< Flash > _flashes = new ObjectPool< Flash >(() =>
        new Flash(), 10
    );

    private ParticleSystems _particleSystem;

    /// <summary>
    /// The card the player must match next; it is the card held in _rows.objects[0].
    /// </summary>
    private CardSprite _matchCard;

    /// <summary>
    /// Cards are drawn from _currentDeck first and from _nextDeck as a fallback; GetCardFromDeck
    /// swaps the two when the current deck runs empty.
    /// </summary>
    private Deck _currentDeck = new Deck();

    private Deck _nextDeck = new Deck();

    /// <summary>
    /// Most recently generated (topmost) row; each new row is drawn against its connected card.
    /// </summary>
    private CardRow _lastRow;

    /// <summary>
    /// Game-space y of the top of the generated rows; it grows by 0.415 card heights per row, so
    /// rows overlap.
    /// </summary>
    private float _maxGameY;

    private ObjectPool< CardRow > _rows = new ObjectPool< CardRow >(() =>
        new CardRow(), 0
    );

    private ObjectPool< Chip > _chips = new ObjectPool< Chip >(() =>
        new Chip(), 0
    );

    /// <summary>
    /// Scratch row that collects the new sprites before they are copied into a pooled row.
    /// </summary>
    private CardRow _tempRow = new CardRow();

    private List< CardSprite > _queue;

    /// <summary>
    /// Scroll offset subtracted from game y to get screen y; it only grows during play, except for
    /// the continue tween.
    /// </summary>
    private float _offsetY;

    private FContainer _deckMarkerLayer;

    private FContainer _cardLayer;

    private FContainer _floaterLayer;

    private FContainer _flashLayer;

    private float _cardWidth;

    private float _cardHeight;

    private float _cardSpacing              = 20f;

    private GameOverMarker _gameOverMarker;

    /// <summary>
    /// Height of the game-over line above the bottom of the screen.
    /// </summary>
    private float _gameOverMarkerY;

    /// <summary>
    /// Line halfway between the game-over line and the top of the screen; e.g. with halfHeight 480
    /// it is 65 + 415 * 0.5 = 272.5, and the threat level starts rising once the match card drops
    /// below it.
    /// </summary>
    private float _gameOverWarningY;

    /// <summary>
    /// Base scroll speed in units per second; each match raises it by _speedInc.
    /// </summary>
    private float _levelSpeed;

    private float _currentSpeed;

    private float _speedInc;

    private float _maxSpeed;

    /// <summary>
    /// Multiplier that eases to 0.5 and back to 1 after a new deck starts, over
    /// _newDeckSpeedFactorTimePerNewDeck seconds.
    /// </summary>
    private float _newDeckSpeedFactor;

    private float _newDeckSpeedFactorTime;

    private float _newDeckSpeedFactorTimePerNewDeck = 3f;

    /// <summary>
    /// Set to 0 by Continue and merged back to 1 in Update, so scrolling restarts gently.
    /// </summary>
    private float _continueSpeedFactor;

    /// <summary>
    /// True while Continue's offset tween runs; during it the game-over check in Update is skipped.
    /// </summary>
    private bool _continueing;

    private float _continueStartOffset;

    private float _continueEndOffset;

    private float _continueProgress;

    private int _nrOfDecks;

    private int _nrOfRows;

    /// <summary>
    /// Row number before which no face-down card may be placed.
    /// </summary>
    private int _nextHiddenCardAllowedAtRow;

    /// <summary>
    /// Row at which the next scheduled chip appears; _chipCount adds chips to the rows that follow
    /// it.
    /// </summary>
    private int _nextChipAtRow;

    private int _chipCount;

    /// <summary>
    /// Supplies the count of extra chips after each scheduled chip; the constructor fills it with
    /// 0, 2 and 4 in amounts of 50, 10 and 5.
    /// </summary>
    private ShuffleBag< int > _shuffleBagChipCounts = new ShuffleBag< int >();

    private float _lastScoreTime;

    private int _scoreCombo;

    /// <summary>
    /// A combo above this value is fever mode: double score, hot background, rays and sparkles.
    /// </summary>
    private int _scoreComboNeeded       = 4;

    /// <summary>
    /// Remaining screen-shake time; Update moves both this container and the stage background while
    /// it is positive.
    /// </summary>
    private float _shakeTime;

    private float _shakeAmount          = 5f;

    /// <summary>
    /// Centre x of the left card slot in the two-card layout; it is used for the tutorial pointer
    /// and to keep sparkles off the cards.
    /// </summary>
    private float _xColumn1;

    private float _xColumn2;

    private CardSprite _gameOverCard;

    #endregion

    #region Constructor

    public HiLowGame() {
        // Fill the chip-count bag: mostly 0, with some 2s and 4s.
        _shuffleBagChipCounts.Add( 0, 50 );
        _shuffleBagChipCounts.Add( 2, 10 );
        _shuffleBagChipCounts.Add( 4, 5 );

        // Layers added later draw on top, so deck markers sit behind cards, and floaters and
        // flashes sit above them.
        _deckMarkerLayer = new FContainer();
        AddChild( _deckMarkerLayer );

        _cardLayer = new FContainer();
        AddChild( _cardLayer );

        _floaterLayer = new FContainer();
        AddChild( _floaterLayer );

        _flashLayer = new FContainer();
        AddChild( _flashLayer );

        _gameOverMarkerY = 65f;
        // Warning line halfway between the game-over line and the top edge.
        _gameOverWarningY = _gameOverMarkerY + ( Futile.screen.halfHeight - _gameOverMarkerY ) * 0.5f;
        _gameOverMarker = new GameOverMarker();
        _gameOverMarker.y = -Futile.screen.halfHeight + _gameOverMarkerY;
        AddChild( _gameOverMarker );

        _particleSystem = new ParticleSystems( 256, 8 );

        _deckMarkers = new ObjectPool< ScoreMarker >(() =>
            new ScoreMarker(), 0
        );

        // Start with no screenshot on disk and the capture flag cleared.
        DeleteScreenShot();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Resets stats, pools, decks, speeds and visuals for a fresh run; Intro must be called
    /// afterwards to deal the first card.
    /// </summary>
    public void StartNewGame() {
        Stats.instance.ResetForNewGame();

        // PutObject drops the object from the active list, so the loop keeps taking index 0 until
        // the list is empty.
        while( _floaters.objects.Count != 0 ) {
            Floater floater = _floaters.objects[ 0 ];
            floater.RemoveFromContainer();
            _floaters.PutObject( floater );
        }

        // Iterates backwards because PutObject shrinks the list being walked.
        for( int i = _cardSprites.objects.Count - 1; i >= 0; i-- ) {
            CardSprite cardSprite = _cardSprites.objects[ i ];
            cardSprite.RemoveFromContainer();
            _cardSprites.PutObject( cardSprite );
        }

        // Chips attached to rows are detached and returned before the rows are cleared; chips
        // still animating on their own are returned by the loop below.
        foreach( CardRow row in _rows.objects ) {
            if( row.chip != null ) {
                row.chip.RemoveFromContainer();
                _chips.PutObject( row.chip );
                row.chip = null;
            }
            row.Clear();
        }

        _rows.Reset();

        while( _chips.objects.Count != 0 ) {
            Chip chip = _chips.objects[ 0 ];
            chip.RemoveFromContainer();
            _chips.PutObject( chip );
        }

        _lastRow = null;

        _tempRow.Clear();

        _cardSprites.Reset();
        _nrOfDecks = 0;
        _nrOfRows = 0;
        _nextHiddenCardAllowedAtRow = 0;
        // No chip appears before row 10.
        _nextChipAtRow = 10;
        _chipCount = 0;

        _currentDeck.Reset();
        _currentDeck.deckNr = _nrOfDecks;

        _nextDeck.Reset();
        // Both counters are 0 here, so the next deck is numbered 1.
        _nextDeck.deckNr = _nrOfRows + 1;

        _offsetY = 0f;

        // Speed scales with screen height; e.g. a 960-high screen gives a level speed of 89.5, an
        // increment of 0.4475 per match and a cap of 223.75.
        _levelSpeed = ( Futile.screen.height - _gameOverMarkerY ) * 0.10f;
        _speedInc = _levelSpeed * 0.005f;
        _currentSpeed = _levelSpeed;
        _maxSpeed = _levelSpeed * 2.5f;
        _newDeckSpeedFactor = 1f;
        _newDeckSpeedFactorTime = -1f;

        _continueSpeedFactor = 1f;
        _continueing = false;

        _lastScoreTime = 0f;
        _scoreCombo = 0;

        _shakeTime = 0f;
        _shakeAmount = 4f;

        _gameOverMarker.Hide( true, 0f );
        _gameOverCard = null;

        Background.instance.Reset();

        int nr = _deckMarkers.objects.Count;

        for( int i = nr - 1; i >= 0; i-- ) {
            ScoreMarker marker = _deckMarkers.objects[ i ];
            marker.RemoveFromContainer();
            _deckMarkers.PutObject( marker );
        }

        DeleteScreenShot();
    }

    /// <summary>
    /// Resumes after a game over. Scrolling starts at zero speed, and if the match card has fallen
    /// below screen centre the offset is tweened so that it returns to y = 0.
    /// </summary>
    public void Continue() {
        _continueSpeedFactor = 0f;
        state = GameStates.Playing;

        if( _gameOverMarker.alpha < 1f ) { _gameOverMarker.Show(); }

        if( _matchCard.y < 0 ) {
            _continueing = true;
            _continueStartOffset = _offsetY;
            // Screen y is gameY - offset, so adding the card's negative y to the offset puts the
            // card at 0 once the tween ends (0.5s, since progress advances by 2 per second).
            _continueEndOffset = _offsetY + _matchCard.y;
            _continueProgress = 0;
        }
    }

    /// <summary>
    /// Deals the first match card with its bottom at game y 0, records the card size that every
    /// later layout uses, fills the screen with rows and shows the tutorial; it leaves the state at
    /// Waiting.
    /// </summary>
    public void Intro() {
        Card card = _currentDeck.GetRandomCard();

        _matchCard = _cardSprites.GetObject();

        _cardWidth = _matchCard.width;
        _cardHeight = _matchCard.height;

        _matchCard.Reset( card );
        _matchCard.gameX = 0;
        _matchCard.gameY = _cardHeight * 0.5f;
        _matchCard.x = _matchCard.gameX;
        _matchCard.y = _matchCard.gameY;
        _matchCard.Shift();
        _matchCard.isConnected = true;

        _cardLayer.AddChild( _matchCard );

        _matchCard.RaiseCard( 10f, 10f );

        // Rows are stacked from the top edge of the match card upward.
        _maxGameY = _matchCard.gameY;

        CardRow row = _rows.GetObject();
        row.Add( _matchCard );
        _lastRow = row;

        CreateNewRows();

        //create tutorial pointer
        float tutorialDelay = 2f;
        // New or low-scoring players get the tutorial pointer at once; others get it after 2
        // seconds.
        if( Stats.instance.gamesPlayed < 3 || Stats.instance.scoreRecord < 15 ) {
            tutorialDelay = 0f;
        }

        float spacing = _cardSpacing;
        float totalWidth = 2 * _cardWidth + spacing;

        // With card width 100 and spacing 20, totalWidth is 220, so the two columns sit at x = -60
        // and x = 60.
        _xColumn1 = -totalWidth * 0.5f + _cardWidth * 0.5f;
        _xColumn2 = _xColumn1 + ( _cardWidth + spacing );

        float minY = -Futile.screen.halfHeight + _gameOverMarkerY;
        // Pointer height halfway between the game-over line and the bottom of the match card.
        float maxY = minY + Mathf.Abs( ( _matchCard.y - _cardHeight * 0.5f ) - minY ) * 0.5f;

        Background.instance.ShowTutorial( maxY, _xColumn1, _xColumn2, _cardWidth, tutorialDelay );

        _state = GameStates.Waiting;
    }

    public void StartPlaying() {
        _state = GameStates.Playing;
    }

    public void StopGame() {
    }

    /// <summary>
    /// Moves "LEVEL" markers with the scroll and returns each one to the pool once it passes below
    /// the screen; iterates backwards because PutObject removes from the list.
    /// </summary>
    private void UpdateScoreMarkers( float time ) {
        int nr = _deckMarkers.objects.Count;

        for( int i = nr - 1; i >= 0; i-- ) {
            ScoreMarker marker = _deckMarkers.objects[ i ];

            marker.Update( time, _offsetY );

            if( marker.y < -Futile.screen.halfHeight ) {
                marker.RemoveFromContainer();
                _deckMarkers.PutObject( marker );
            }
        }
    }

    private void AddSparkle( float x, float y, float size ) {
        Sparkle sparkle = _sparkles.GetObject();
        sparkle.x = x;
        sparkle.y = y;
        sparkle.size = size;
        _floaterLayer.AddChild( sparkle );
    }

    private void AddFlash( float x, float y, float size, float speed ) {
        Flash flash = _flashes.GetObject();
        flash.x = x;
        flash.y = y;
        flash.size = size;
        flash.speed = speed;
        _flashLayer.AddChild( flash );
    }

    private void AddFloater( float x, float y, int value ) {
        Floater floater = _floaters.GetObject();
        floater.Reset();
        floater.x = x;
        floater.y = y;
        floater.text = "+" + value;
        // Update(0) positions the floater before its first draw.
        floater.Update( 0f );
        _floaterLayer.AddChild( floater );
    }

    /// <summary>
    /// Returns the first connected card in the row, or null if there is none; CreateNewRow relies
    /// on each row holding one, because slot 0 is always drawn connected.
    /// </summary>
    private CardSprite GetConnectedCardFromRow( CardRow row ) {
        CardSprite connectedCardSprite = null;

        foreach( CardSprite card in row.cards ) {
            if( card.isConnected ) {
                connectedCardSprite = card;
                break;
            }
        }

        return connectedCardSprite;
    }

    /// <summary>
    /// True when the card connects to any connected card in the row, not only to the first.
    /// </summary>
    private bool IsCardConnectedToRow( CardRow row, Card card ) {
        foreach( CardSprite cardSprite in row.cards ) {
            if( cardSprite.isConnected ) {
                if( cardSprite.card.IsConnected( card ) ) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Draws a card that is connected or disconnected relative to the given card, falling back to
    /// the next deck. After drawing, if the current deck is empty, the decks swap, the old one is
    /// reshuffled as the new next deck, a 3-second slowdown starts and a LEVEL marker is placed at
    /// the top of the rows.
    /// </summary>
    private Card GetCardFromDeck( Card card, bool connected ) {
        Card newCard = connected ? _currentDeck.GetConnectedCard( card ) : _currentDeck.GetDisconnectedCard( card );

        if( newCard == null ) {
            newCard = connected ? _nextDeck.GetConnectedCard( card ) : _nextDeck.GetDisconnectedCard( card );
        }

        if( _currentDeck.cardsLeft <= 0 ) {
            Deck oldDeck = _currentDeck;

            _currentDeck = _nextDeck;
            _nextDeck = oldDeck;

            _nrOfDecks++;
            _nextDeck.Reset();
            _nextDeck.Shuffle();
            // E.g. after the first swap _nrOfDecks is 1, the marker reads "LEVEL 2" and the
            // refilled next deck is numbered 2.
            _nextDeck.deckNr = _nrOfDecks + 1;

            _newDeckSpeedFactorTime = _newDeckSpeedFactorTimePerNewDeck;

            ScoreMarker marker = _deckMarkers.GetObject();
            marker.Reset( TextManager.GetInstance().GetText( "LEVEL" ) + " " + ( _nrOfDecks + 1 ), _maxGameY + _cardHeight * 0.5f, 25f, ScoreMarkerType.Deck );
            marker.Update( 0f, _offsetY );
            _deckMarkerLayer.AddChild( marker );
        }

        return newCard;
    }

    /// <summary>
    /// Builds one row of nrOfCards above _maxGameY, with the card in slot 0 connected to the
    /// previous row's connected card and the others disconnected from it. It shuffles the card
    /// faces, possibly hides cards or adds a chip, then raises _maxGameY.
    /// </summary>
    private void CreateNewRow( int nrOfCards = 2 ) {
        float spacing = _cardSpacing;
        float width = nrOfCards * _cardWidth + ( nrOfCards - 1 ) * spacing;

        // Caps the row width at the screen width minus half a card; spacing shrinks to fit and can
        // go negative, which makes cards overlap. E.g. with four cards of width 100 on a 400-wide
        // screen, the width becomes 350 and the spacing (350 - 400) / 3 ≈ -16.7.
        if( width > Futile.screen.width - _cardWidth * 0.5f ) {
            width = Futile.screen.width - _cardWidth * 0.5f;
            spacing = ( width - nrOfCards * _cardWidth ) / ( nrOfCards - 1 );
        }

        float startX = -width * 0.5f + _cardWidth * 0.5f;
        CardSprite baseCard = GetConnectedCardFromRow( _lastRow );

        CardSprite firstCard = null;

        // Built from the highest slot down, so slot 0 (the connected card) is created last and
        // firstCard is the highest slot.
        for( int i = nrOfCards - 1; i >= 0; i-- ) {
            Card card;

            //decide what to put in the grid

            //first card always connects
            //other cards disconnect
            if( i == 0 ) {
                card = GetCardFromDeck( baseCard.card, true );
            }
            else {
                card = GetCardFromDeck( baseCard.card, false );
            }

            CardSprite cardSprite = _cardSprites.GetObject();

            cardSprite.Reset( card );
            cardSprite.gameX = startX + i * ( _cardWidth + spacing ) + NMRandom.Range( -5, 5 );
            cardSprite.x = cardSprite.gameX;
            cardSprite.gameY = _maxGameY + cardSprite.height * 0.5f;
            cardSprite.y = cardSprite.gameY - _offsetY;
            cardSprite.Shift();

            // Recomputed against every connected card of the previous row, so a card drawn as
            // disconnected from the base card, or taken from the next deck, can still be marked
            // connected.
            cardSprite.isConnected = IsCardConnectedToRow( _lastRow, card );

            _cardLayer.AddChild( cardSprite );
            // New rows go behind earlier ones, so lower rows overlap the rows above them.
            cardSprite.MoveToBack();

            if( firstCard == null ) {
                firstCard = cardSprite;
            }

            _tempRow.Add( cardSprite );
        }

        CardRow newRow = _rows.GetObject();

        foreach( CardSprite cardSprite in _tempRow.cards ) {
            newRow.Add( cardSprite );
        }

        _lastRow = newRow;
        _tempRow.Clear();

        //shuffle new row a bit
        for( int i = 0; i < _lastRow.cards.Count * 10; i++ ) {
            int index1 = NMRandom.Int( _lastRow.cards.Count );
            int index2 = NMRandom.Int( _lastRow.cards.Count );

            if( index1 != index2 ) {
                int oldValue = _lastRow.cards[ index1 ].card.value;
                Suits oldSuit = _lastRow.cards[ index1 ].card.suit;
                bool oldIsConnected = _lastRow.cards[ index1 ].isConnected;
                Color oldColor = _lastRow.cards[ index1 ].color;
                int oldDeckNr = _lastRow.cards[ index1 ].card.deckNr;

                _lastRow.cards[ index1 ].Reset( _lastRow.cards[ index2 ].card );

                _lastRow.cards[ index1 ].isConnected = _lastRow.cards[ index2 ].isConnected;
                _lastRow.cards[ index1 ].color = _lastRow.cards[ index2 ].color;

                _lastRow.cards[ index2 ].Reset( oldValue, oldSuit, oldDeckNr, DeckData.instance.GetActiveDeck() );

                _lastRow.cards[ index2 ].isConnected = oldIsConnected;
                _lastRow.cards[ index2 ].color = oldColor;
            }
        }

        // Hidden cards start after row 5. The chance is 2% per row, capped at 65% (e.g. row 10
        // gives 20%).
        if( _nrOfRows >= _nextHiddenCardAllowedAtRow && _nrOfRows > 5 ) {
            int chance = _nrOfRows * 2;
            chance = Math.Min( chance, 65 );

            if( NMRandom.Int( 100 ) < chance ) {
                int index1 = NMRandom.Int( _lastRow.cards.Count );
                _lastRow.cards[ index1 ].Close( true );

                // A second card is hidden only if the first was disconnected, and it must be
                // disconnected too, so at most one hidden card can be the connected one.
                if( !_lastRow.cards[ index1 ].isConnected && NMRandom.Int( 100 ) < chance ) {
                    int index2 = NMRandom.Int( _lastRow.cards.Count );
                    if( index1 != index2 && !_lastRow.cards[ index2 ].isConnected ) {
                        _lastRow.cards[ index2 ].Close( true );
                    }
                }

                // The gap until the next hidden card shrinks as more decks are used.
                switch( _nrOfDecks ) {
                    case 0:
                        _nextHiddenCardAllowedAtRow = _nrOfRows + NMRandom.Range( 3, 8 );
                        break;
                    case 1:
                        _nextHiddenCardAllowedAtRow = _nrOfRows + NMRandom.Range( 2, 6 );
                        break;
                    default:
                        _nextHiddenCardAllowedAtRow = _nrOfRows + NMRandom.Range( 0, 4 );
                        break;
                }
            }
        }

        // A chip is placed on the scheduled row and on each following row while _chipCount is
        // positive, but only in two-card rows; the count is still used up on rows of other widths.
        if( _nrOfRows >= _nextChipAtRow || _chipCount > 0 ) {
            if( _lastRow.cards.Count == 2 ) {
                Chip chip = _chips.GetObject();
                chip.Reset();
                chip.x = NMRandom.Range( -10, 10 );
                chip.gameY = _lastRow.cards[ 0 ].gameY;
                chip.Update( 0f, _offsetY );
                _lastRow.chip = chip;
                _cardLayer.AddChild( chip );
                // Draw the chip in front of the row's first-created card.
                chip.MoveInFrontOfOtherNode( firstCard );
            }

            _chipCount--;

            if( _nrOfRows >= _nextChipAtRow ) {
                _nextChipAtRow = _nrOfRows + NMRandom.Range( 10, 20 );
                _chipCount = _shuffleBagChipCounts.Next();

                //remove the early chips, else stuff is too easy in the beginning
                if( _nrOfRows < 50 ) {
                    // Before row 50 only the scheduled chip is placed, with no extra ones.
                    _chipCount = 0;
                }
            }
        }

        // Each row adds only 0.415 of a card height, which produces the overlapping stack.
        _maxGameY += _cardHeight * 0.415f;

        _nrOfRows++;
    }

    /// <summary>
    /// Adds rows until the top of the stack reaches the top edge of the screen in screen space. The
    /// first deck uses only two-card rows; later decks use 4-card rows every decksDoublePartLength
    /// rows and 3-card rows every decksPartLength rows, and 1000000 switches a pattern off.
    /// </summary>
    private void CreateNewRows() {
        while( _maxGameY - _offsetY < Futile.screen.halfHeight ) {
            //create first overlapping rows
            if( _nrOfDecks <= 0 ) {
                CreateNewRow( 2 );
            }
            else {
                int decksPartLength = 1000000;
                int decksDoublePartLength = 1000000;

                switch( _nrOfDecks ) {
                    case 1:
                        decksPartLength = 11;
                        break;
                    case 2:
                        decksPartLength = 9;
                        break;
                    case 3:
                        decksPartLength = 9;
                        decksDoublePartLength = 11;
                        break;
                    case 4:
                        decksPartLength = 7;
                        decksDoublePartLength = 11;
                        break;
                    case 5:
                        decksPartLength = 7;
                        decksDoublePartLength = 9;
                        break;
                    default:
                        decksPartLength = 5;
                        decksDoublePartLength = 9;
                        break;
                }

                int nrOfCards = 2;

                if( _nrOfRows % decksDoublePartLength == 0 ) {
                    nrOfCards = 4;
                }

                // Checked after the 4-card case, so 3 wins when both divide; e.g. with 3 decks,
                // row 99 is a multiple of both 9 and 11 and gets 3 cards.
                if( _nrOfRows % decksPartLength == 0 ) {
                    nrOfCards = 3;
                }

                CreateNewRow( nrOfCards );
            }
        }
    }

    /// <summary>
    /// Removes the saved capture from persistentDataPath and allows a new capture.
    /// </summary>
    private void DeleteScreenShot() {
        string fileName = Path.Combine( Application.persistentDataPath, screenshotName );

        if( File.Exists( fileName ) ) {
            File.Delete( fileName );
        }
        _screenshotMade = false;
    }

    /// <summary>
    /// Captures at most once until DeleteScreenShot clears the flag.
    /// </summary>
    public void CreateScreenShot() {
        if( !_screenshotMade ) {
            Application.CaptureScreenshot( screenshotName );

            _screenshotMade = true;
        }
    }

    /**
	 * Update cards
	 */

    private void UpdateCards( float time ) {
        for( int i = _cardSprites.objects.Count - 1; i >= 0; i-- ) {
            CardSprite cardSprite = _cardSprites.objects[ i ];

            cardSprite.Update( time, _offsetY );

            // Recycled once the top edge (0.6 height, slightly above the half-height edge) is
            // below the screen bottom.
            if( cardSprite.y + _cardHeight * 0.6f < -Futile.screen.halfHeight ) {
                cardSprite.RemoveFromContainer();
                _cardSprites.PutObject( cardSprite );
            }
        }
    }

    /**
	 * Update chips
	 */

    private void UpdateChips( float time ) {
        // Iterates backwards because collected chips are returned to the pool during the loop.
        for( int i = _chips.objects.Count - 1; i >= 0; i-- ) {
            Chip chip = _chips.objects[ i ];

            chip.Update( time, _offsetY );

            if( chip.obsolete ) {
                AddFlash( chip.x, chip.y, 1.5f, 7.5f );

                ParticleEmitter emitter01 = _particleSystem.AddParticleEmitter( "Particle_Club", _flashLayer );
                // Particle positions add _offsetY because the particle system is updated with the
                // offset in Update, which turns screen coordinates into game coordinates.
                Effects.InitEmitter_Chip_Particle_Blast( emitter01, new Vector2( chip.x, chip.y + _offsetY ), 70f, Color.black );

                ParticleEmitter emitter02 = _particleSystem.AddParticleEmitter( "Particle_Heart", _flashLayer );
                Effects.InitEmitter_Chip_Particle_Blast( emitter02, new Vector2( chip.x, chip.y + _offsetY ), 70f, Defines.COLOR_CARD_RED );

                ParticleEmitter emitter03 = _particleSystem.AddParticleEmitter( "Particle_Spade", _flashLayer );
                Effects.InitEmitter_Chip_Particle_Blast( emitter03, new Vector2( chip.x, chip.y + _offsetY ), 70f, Color.black );

                ParticleEmitter emitter04 = _particleSystem.AddParticleEmitter( "Particle_Diamond", _flashLayer );
                Effects.InitEmitter_Chip_Particle_Blast( emitter04, new Vector2( chip.x, chip.y + _offsetY ), 70f, Defines.COLOR_CARD_RED );


                chip.RemoveFromContainer();
                _chips.PutObject( chip );

                SoundPlayer.instance.PlaySound( "Collect" );
            }
        }
    }

    /**
	 * Update Sparkles
	 */

    private void UpdateSparkles( float time ) {
        int nr = _sparkles.objects.Count;

        for( int i = nr - 1; i >= 0; i-- ) {
            Sparkle sparkle = _sparkles.objects[ i ];

            sparkle.Update( time );

            if( sparkle.obsolete ) {
                sparkle.Reset();
                sparkle.RemoveFromContainer();
                _sparkles.PutObject( sparkle );
            }
        }
    }

    /**
	 * Update flashes
	 */

    private void UpdateFlashes( float time ) {
        int nr = _flashes.objects.Count;

        for( int i = nr - 1; i >= 0; i-- ) {
            Flash flash = _flashes.objects[ i ];

            flash.Update( time );

            if( flash.obsolete ) {
                flash.Reset();
                flash.RemoveFromContainer();
                _flashes.PutObject( flash );
            }
        }
    }

    /**
	 * Update
	 */

    public void Update( float time ) {
        UpdateSparkles( time );
        UpdateFlashes( time );
        UpdateCards( time );

        _comboTime = NMMath.Lerp( 1f, 0.5f, Mathf.Clamp01( _scoreCombo / 7f ) );

        if( state == GameStates.Playing ) {
            if( Time.timeSinceLevelLoad - _lastScoreTime >= _comboTime ) {
                _scoreCombo = 0;
            }

            _continueSpeedFactor = NMMath.Merge( _continueSpeedFactor, 1f, time );

            if( _newDeckSpeedFactorTime > 0f ) {
                _newDeckSpeedFactorTime -= time;

                // With the 3s timer, the factor merges toward 0.5 while more than 1.5s remain,
                // holds between 1.5s and 1s, then rises linearly to 1; e.g. 0.25s left gives
                // 0.875.
                if( _newDeckSpeedFactorTime > _newDeckSpeedFactorTimePerNewDeck * 0.5f ) {
                    _newDeckSpeedFactor = NMMath.Merge( _newDeckSpeedFactor, 0.5f, 2f * time );
                }
                else if( _newDeckSpeedFactorTime < 1f ) {
                    _newDeckSpeedFactor = NMMath.Lerp( 0.5f, 1f, 1f - _newDeckSpeedFactorTime );
                }
            }

            // When the match card sits high on the screen, the target speed rises to as much as
            // 20x; e.g. halfHeight 480, card height 140 and card y 310 give factor 0.5, a target
            // of 10.5x.
            if( _matchCard.y > _cardHeight * 0.5f ) {
                float factor = ( _matchCard.y - _cardHeight * 0.5f ) / Futile.screen.halfHeight;
                float speedUp = NMMath.Lerp( _levelSpeed, _levelSpeed * 20f, factor );

                _currentSpeed = NMMath.Merge( _currentSpeed, speedUp, _maxSpeed * 15f * time );
            }
            else {
                _currentSpeed = NMMath.Merge( _currentSpeed, _levelSpeed, _maxSpeed * 15f * time );
            }

            if( _continueing ) {
                _continueProgress += time * 2f;

                _offsetY = NMMath.Lerp_clamp_ease( _continueStartOffset, _continueEndOffset, _continueProgress, EaseMethods.easeMethodInOutSine );

                if( _continueProgress >= 1f ) {
                    _continueing = false;
                }
            }
            else {
                _offsetY += time * _currentSpeed * _continueSpeedFactor * _newDeckSpeedFactor;
            }

            // Distance from the warning line down to the bottom of the match card, relative to the
            // warning-to-game-over range; e.g. with the lines at 272.5 and 65 above the bottom and
            // the card bottom at 100, the value is 172.5 / 207.5 ≈ 0.83 before easing.
            float threatLevelDistance = -Futile.screen.halfHeight + _gameOverWarningY - ( _matchCard.y - _cardHeight * 0.5f );
            float threatLevelRange = -Futile.screen.halfHeight + _gameOverWarningY - ( -Futile.screen.halfHeight + _gameOverMarkerY );
            _gameOverMarker.threatLevel = NMMath.EaseOutCubic( Mathf.Clamp01( threatLevelDistance / threatLevelRange ) );

            //reset chain combo
            if( Time.timeSinceLevelLoad - _lastScoreTime >= _comboTime ) {
                Background.instance.SwithToBackground( Backgrounds.Base, false );
                Background.instance.HideRays();
            }

            // Game over when the bottom of the match card crosses the game-over line, except
            // during the continue tween.
            if( !_continueing && _matchCard.y - _cardHeight * 0.5f < -Futile.screen.halfHeight + _gameOverMarkerY ) {
                _matchCard.color = RXColor.GetColorFromHex( 0xFF8080 );
                state = GameStates.Game_Over;
                _shakeTime = 0.35f;
                _shakeAmount = 5f;
                HiLowMain.instance.Flash();
                SoundPlayer.instance.PlaySound( "Error" );
                Background.instance.SwithToBackground( Backgrounds.Base, false );
                _gameOverMarker.Hide( false, 1f );
            }

            CreateNewRows();

            if( _scoreCombo > _scoreComboNeeded ) {
                // One sparkle is added per frame until the target is reached; e.g. combo 10 gives
                // (10 - 4) / 3 = 2, capped at 10.
                int maxSparkles = ( _scoreCombo - _scoreComboNeeded ) / 3;
                maxSparkles = Math.Min( maxSparkles, 10 );

                if( _sparkles.objects.Count < maxSparkles ) {
                    float x;
                    float y = 0f;

                    // A random sign picks the left or right margin, so sparkles stay outside the
                    // two card columns.
                    if( NMRandom.Neg() < 0f ) {
                        x = NMRandom.Range( -Futile.screen.halfWidth, _xColumn1 - _cardWidth * 0.5f );
                    }
                    else {
                        x = NMRandom.Range( _xColumn2 + _cardWidth * 0.5f, Futile.screen.halfWidth );
                    }

                    y = NMRandom.Range( -Futile.screen.halfHeight, Futile.screen.halfHeight );

                    float size = NMRandom.Range( 0.5f, 1.0f );

                    AddSparkle( x, y, size );
                    AddFlash( x, y, size, 1f );
                }
            }
        }

        if( state == GameStates.Game_Over ) {
            _gameOverMarker.threatLevel = 0f;
        }

        for( int i = _floaters.objects.Count - 1; i >= 0; i-- ) {
            Floater floater = _floaters.objects[ i ];
            floater.Update( time );

            if( floater.state == FloaterStates.Done ) {
                floater.RemoveFromContainer();
                _floaters.PutObject( floater );
            }
        }

        _gameOverMarker.Update( time );

        _particleSystem.Update( time, 0f, _offsetY );

        UpdateScoreMarkers( time );

        UpdateChips( time );

        if( _shakeTime > 0f ) {
            _shakeTime -= time;

            // Moves this container and the stage background together by the same random amount.
            x = NMRandom.Range( -_shakeAmount, _shakeAmount );
            y = NMRandom.Range( -_shakeAmount, _shakeAmount );
        }
        else {
            x = 0f;
            y = 0f;
        }

        HiLowMain.stageBackground.x = x;
        HiLowMain.stageBackground.y = y;
    }

    /// <summary>
    /// Advances play after a correct tap. The old match card flies off, the other cards of the next
    /// row are flung sideways, the chosen card becomes the match card and its row becomes the first
    /// row, and then the chip, score, speed and stats update. It expects at least two rows, which
    /// the caller checks.
    /// </summary>
    private void SwitchToNewMatchCard( CardSprite oldCard, CardSprite newCard ) {
        CardRow firstRow = _rows.objects[ 0 ];
        CardRow secondRow = _rows.objects[ 1 ];

        float minOffset = _cardWidth * 0.25f;
        float maxOffset = _cardWidth * 0.75f;

        // The first row holds only the old match card by now, so it goes back to the pool empty.
        firstRow.cards.Remove( oldCard );

        if( oldCard.x < newCard.x ) {
            oldCard.MoveTo( -Futile.screen.halfWidth - NMRandom.Range( minOffset, maxOffset ), oldCard.gameY - NMRandom.Range( minOffset, maxOffset ), 60f );
        }
        else {
            oldCard.MoveTo( Futile.screen.halfWidth + NMRandom.Range( minOffset, maxOffset ), oldCard.gameY - NMRandom.Range( minOffset, maxOffset ), 60f );
        }

        int scoreGainedPerMatch = 1;

        if( _scoreCombo > _scoreComboNeeded ) {
            scoreGainedPerMatch = 2;
        }

        // Iterates backwards because the cards that were not chosen are removed from secondRow
        // inside the loop.
        for( int i = secondRow.cards.Count - 1; i >= 0; i-- ) {
            CardSprite cardSprite = secondRow.cards[ i ];

            if( cardSprite == newCard ) {
                _matchCard.LowerCard();

                _matchCard = newCard;

                _matchCard.MoveTo( 0f, _matchCard.gameY - _cardHeight * 0.2f, NMRandom.Range( -10, 10 ) );
                _matchCard.RaiseCard( 10f, 10f );

                AddFloater( _matchCard.x, _matchCard.y, scoreGainedPerMatch );

                if( _matchCard.cardState == CardStates.Closed ) {
                    _matchCard.Open( false );
                }
            }
            else {
                float rotation = NMRandom.Range( -10, 10 );

                // The spin grows with the combo as it stood before this match is counted: ±10
                // degrees, then 150–210, then 320–400 in fever.
                if( _scoreCombo > 0 ) {
                    rotation = NMRandom.Range( 150, 210 );
                }

                if( _scoreCombo > _scoreComboNeeded ) {
                    rotation = NMRandom.Range( 320, 400 );
                }

                if( cardSprite.x < newCard.x ) {
                    cardSprite.MoveTo( -Futile.screen.halfWidth - NMRandom.Range( minOffset, maxOffset ), cardSprite.gameY, -rotation );
                }
                else {
                    cardSprite.MoveTo( Futile.screen.halfWidth + NMRandom.Range( minOffset, maxOffset ), cardSprite.gameY, rotation );
                }

                secondRow.cards.Remove( cardSprite );
            }
        }

        _rows.PutObject( firstRow );

        if( secondRow.chip != null ) {
            secondRow.chip.Collect();
            secondRow.chip = null;

            ++Stats.instance.chipBalance;
            ++Stats.instance.chipsCollectedGame;
            ++Stats.instance.chipsCollectedTotal;
        }

        Stats.instance.scoreGame += scoreGainedPerMatch;

        // The first point shows the game-over marker and hides the tutorial.
        if( Stats.instance.scoreGame == 1 ) {
            _gameOverMarker.Show();
            Background.instance.HideTutorial();
        }

        // Speed grows by _speedInc per match until it reaches _maxSpeed, then by only 0.25% of
        // that increment.
        if( _levelSpeed < _maxSpeed ) {
            _levelSpeed += _speedInc;
        }
        else {
            _levelSpeed += _speedInc * 0.0025f;
        }

        ++Stats.instance.matchesMadeGame;
        ++Stats.instance.matchesMadeTotal;
    }

    /// <summary>
    /// Uses only the touch x: it picks the card in the row above the match card with the smallest
    /// horizontal distance, then scores it or ends the game depending on Card.IsConnected.
    /// </summary>
    public void HandleSingleTouchBegan( Vector2 pos ) {
        if( state == GameStates.Playing ) {
            if( _rows.objects.Count > 1 ) {
                CardRow nextRow = _rows.objects[ 1 ];
                CardSprite nextCard = null;

                // A sentinel larger than any possible distance, so the first card always wins the
                // first comparison.
                float minRange = Futile.screen.height * 100;

                //check what card the player is clicking
                foreach( CardSprite card in nextRow.cards ) {
                    float range = Mathf.Abs( pos.x - card.x );

                    if( range < minRange ) {
                        nextCard = card;
                        minRange = range;
                    }
                }

                if( nextCard != null ) {
                    //check if he's correct
                    if( _matchCard.card.IsConnected( nextCard.card ) ) {
                        SwitchToNewMatchCard( _matchCard, nextCard );

                        // Window recomputed from the combo before this match, then compared with
                        // the time since the previous score.
                        _comboTime = NMMath.Lerp( 1f, 0.5f, Mathf.Clamp01( _scoreCombo / 7f ) );

                        if( Time.timeSinceLevelLoad - _lastScoreTime < _comboTime ) {
                            _scoreCombo++;

                            if( _scoreCombo > _scoreComboNeeded ) {
                                // Fever mode is counted once per entry, when the background is not
                                // already Hot.
                                if( Background.instance.currentBackgroundType != Backgrounds.Hot ) {
                                    ++Stats.instance.feverModeGame;
                                    ++Stats.instance.feverModeTotal;
                                }

                                ++Stats.instance.feverMatchStreak;

                                if( Stats.instance.feverMatchStreak > Stats.instance.feverMatchStreakRecord ) {
                                    Stats.instance.feverMatchStreakRecord = Stats.instance.feverMatchStreak;
                                }

                                Background.instance.SwithToBackground( Backgrounds.Hot, false );
                                Background.instance.ShowRays( Vector2.zero );
                            }
                        }
                        else {
                            _scoreCombo = 0;
                            Stats.instance.feverMatchStreak = 0;
                            Background.instance.SwithToBackground( Backgrounds.Base, false );
                            Background.instance.HideRays();
                        }

                        _lastScoreTime = Time.timeSinceLevelLoad;
                        // Pitch rises from 1 to 2 as the combo goes from 0 to 10.
                        float pitch = NMMath.Lerp( 1f, 2f, Mathf.Clamp01(  _scoreCombo / 10f ) );
                        SoundPlayer.instance.PlaySound( "Score", pitch, 1f );
                    }
                    else {
                        // Wrong pick: the tapped card is tinted red and revealed, and the game
                        // ends.
                        _gameOverCard = nextCard;
                        nextCard.color = RXColor.GetColorFromHex( 0xFF8080 );

                        if( nextCard.cardState == CardStates.Closed ) {
                            nextCard.Open( false );
                        }

                        state = GameStates.Game_Over;
                        _shakeTime = 0.35f;
                        _shakeAmount = 5f;
                        HiLowMain.instance.Flash();
                        SoundPlayer.instance.PlaySound( "Error" );
                        Background.instance.SwithToBackground( Backgrounds.Base, false );
                        Background.instance.HideTutorial();
                        _gameOverMarker.Hide( false, 1f );
                    }
                }
            }
        }
    }

    #endregion

    public GameStates state { get { return _state; } set { _state = value; } }
}
