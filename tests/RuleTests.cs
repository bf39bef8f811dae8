/*
 * Runs the game's own classes inside the test process instead of through GameProcess. Card
 * neighbours and deck dealing need no setup. Layout and saved-data tests share the 'in process'
 * collection, so xUnit runs them one at a time, and each constructor calls InProcess.Start to set
 * up the engine once. The data tests reset the shared singletons first, because those singletons
 * and the data folder last for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The game's rules, run in this process against its own classes, with the data
// files beside the tests and a data folder of their own.
[CollectionDefinition("in process")]
public class InProcess {
	/// <summary>
	/// Set by the first Start, so later test classes skip the setup.
	/// </summary>
	private static bool _started;

	public static void Start() {
		if (!_started) {
			_started = true;
			// HILOW_DATA is the variable GameProcess also gives the game; here it points at a
			// fresh temporary folder for this process.
			Environment.SetEnvironmentVariable("HILOW_DATA", GameProcess.NewDataPath());
			// Sets up the engine at 480 by 800 and loads the game atlas and the font that the
			// Blank sprite and the wrapped labels use.
			Futile.instance.Init(480, 800);
			Futile.atlasManager.LoadAtlas("Atlases/Game");
			Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0, 0, new FTextParams());
		}
	}
}

public class CardRuleTests {
	[Fact]
	public void EveryCardConnectsToTheCardsOneHigherAndOneLowerWithKingAndAceNeighbours() {
		// For each value, the connected ones among 1 to 13 must be exactly one below and one
		// above, wrapping so the ace (1) and king (13) are neighbours. Value 1 expects {2, 13} and
		// value 13 expects {1, 12}. Suits play no part, since the other card is always a spade.
		for (int value = 1; value <= 13; value++) {
			Card card = new Card(value, Suits.Hearts);
			List<int> connected = Enumerable.Range(1, 13).Where(other => card.IsConnected(new Card(other, Suits.Spades))).ToList();
			Assert.Equal(new int[] { value == 1 ? 13 : value - 1, value == 13 ? 1 : value + 1 }.OrderBy(v => v), connected);
		}
	}

	[Fact]
	public void ADeckHandsOutFittingCardsUntilNoneFits() {
		Deck deck = new Deck();
		deck.Reset();
		// The deckNr set after Reset is carried by each card dealt.
		deck.deckNr = 3;
		Card king = new Card(13, Suits.Clubs);

		// A king connects to queens and aces, four of each in 52 cards. So eight connected cards
		// come out, each lowering cardsLeft by one from 52, and then none.
		for (int i = 0; i < 8; i++) {
			Card card = deck.GetConnectedCard(king);
			Assert.True(king.IsConnected(card));
			Assert.Equal(3, card.deckNr);
			Assert.Equal(51 - i, deck.cardsLeft);
		}
		Assert.Null(deck.GetConnectedCard(king));

		// The other 44 cards are all unconnected to the king, and taking them empties the deck.
		for (int i = 0; i < 44; i++) {
			Card card = deck.GetDisconnectedCard(king);
			Assert.False(king.IsConnected(card));
		}
		Assert.Equal(0, deck.cardsLeft);
		Assert.Null(deck.GetDisconnectedCard(king));
	}
}

[Collection("in process")]
public class LayoutTests {
	public LayoutTests() {
		InProcess.Start();
	}

	/// <summary>
	/// A plain sprite of the given size, used as a layout child of known extent.
	/// </summary>
	private static FSprite Box(float width, float height) {
		FSprite sprite = new FSprite("Blank");
		sprite.width = width;
		sprite.height = height;
		return sprite;
	}

	[Fact]
	public void ASpacerLaysItsChildrenOutInOneCentredRowOrColumn() {
		// Column sizes: height 90 = top margin 5 + 20 + spacing 10 + 40 + bottom margin 15, and
		// width 60 = 4 + the wider box 50 + 6. The 300 by 300 static child counts toward neither.
		// Centred at 0, the top edge is 45, so the first box's centre is 45 - 5 - 10 = 30 and the
		// second's is 30 - 10 - 10 - 20 = -10.
		FSpacer column = new FSpacer(FSpacerType.Vertical);
		column.spacing = 10;
		column.marginTop = 5;
		column.marginBottom = 15;
		column.marginLeft = 4;
		column.marginRight = 6;
		FSprite top = Box(30, 20);
		FSprite bottom = Box(50, 40);
		column.AddChild(top);
		column.AddChild(bottom);
		column.AddStaticChild(Box(300, 300));

		Assert.Equal(90, column.height);
		Assert.Equal(60, column.width);
		Assert.Equal(30, top.y);
		Assert.Equal(-10, bottom.y);

		// Built with false, the row leaves its width at 0 until UpdatePositions. Then width 90 =
		// 20 + 10 + 60 and height 90 is the column's. The left edge at -45 puts the first box's
		// centre at -35 and the column's at -45 + 20 + 10 + 30 = 15.
		FSpacer row = new FSpacer(FSpacerType.Horizontal, false);
		row.spacing = 10;
		FSprite left = Box(20, 10);
		row.AddChild(left);
		row.AddChild(column);
		Assert.Equal(0, row.width);
		row.UpdatePositions();
		Assert.Equal(90, row.width);
		Assert.Equal(90, row.height);
		Assert.Equal(-35, left.x);
		Assert.Equal(15, column.x);
	}

	[Fact]
	public void AWrappedLabelBreaksAtSpacesIntoLinesNoWiderThanItsWidth() {
		// At width 120, 'aaaa bbbb' fits but adding ' cccc' does not, so the break falls at the
		// second space. At 60 each word gets its own line. A word wider than the limit stays whole
		// instead of being split.
		FLabelWrap label = new FLabelWrap("Font", "aaaa bbbb cccc", 120);
		Assert.Equal("aaaa bbbb\ncccc", label.text);
		Assert.True(label.textRect.width <= 120);

		label.maxLineWidth = 60;
		Assert.Equal("aaaa\nbbbb\ncccc", label.text);

		label.text = "aaaaaaaaaaaa bb";
		Assert.Equal("aaaaaaaaaaaa\nbb", label.text);
	}
}

[Collection("in process")]
public class DataRuleTests {
	public DataRuleTests() {
		InProcess.Start();
	}

	[Fact]
	public void SavedStatsComeBackWithTheirDateAndTheDailyRecordLastsOneDay() {
		// Reset clears the shared Stats instance, which other tests in this process may have
		// changed.
		Stats.instance.Reset();
		Stats.instance.gamesPlayed = 4;
		Stats.instance.scoreDailyRecord = 30;
		Stats.instance.lastPlayedDate = DateTime.Today;
		Stats.instance.Save();

		Stats.instance.Load();
		Assert.Equal(4, Stats.instance.gamesPlayed);
		Assert.Equal(30, Stats.instance.scoreDailyRecord);

		// A last-played date of yesterday makes Load drop the daily record to 0 and move the date
		// to today, while gamesPlayed is kept.
		Stats.instance.lastPlayedDate = DateTime.Today.AddDays(-1);
		Stats.instance.Save();
		Stats.instance.Load();
		Assert.Equal(4, Stats.instance.gamesPlayed);
		Assert.Equal(0, Stats.instance.scoreDailyRecord);
		Assert.Equal(DateTime.Today, Stats.instance.lastPlayedDate);
	}

	[Fact]
	public void DeckCountsAndPrizesFollowTheUnlockedDecks() {
		DeckData decks = DeckData.instance;
		decks.Reset();
		// There are 31 decks in all, with one unlocked and 28 left to unlock, so 31 - 1 - 28
		// leaves two in neither count. No deck is named 'Deck_29'.
		Assert.Equal(31, decks.GetDeckCount());
		Assert.Equal(1, decks.CountUnlockedDecks());
		Assert.Equal(28, decks.CountDecksLeftToUnlock());
		Assert.Null(decks.GetDeckInfo("Deck_29"));

		// Unlocking this deck by name raises the unlocked count but not the number left to unlock,
		// so it is one of those two.
		decks.GetDeckInfo("JalneRen").unlocked = true;
		Assert.Equal(2, decks.CountUnlockedDecks());
		Assert.Equal(28, decks.CountDecksLeftToUnlock());

		// Unlocking indexes 2 to 29 leaves only deck 30 to unlock, so the three distinct prizes
		// must include it.
		for (int i = 2; i < 30; i++) {
			decks.GetDeckInfo(i).unlocked = true;
		}
		Assert.Equal(1, decks.CountDecksLeftToUnlock());
		List<DeckInfo> prizes = decks.GetRandomPrizeList();
		Assert.Equal(3, prizes.Distinct().Count());
		Assert.Contains(decks.GetDeckInfo(30), prizes);

		// After RandomizeDeck the active deck is unlocked and is not the one named in the check
		// below.
		decks.RandomizeDeck();
		Assert.True(decks.GetActiveDeck().unlocked);
		Assert.NotEqual("Calmero_games", HiLow.Settings.instance.activeDeck);
	}

	[Fact]
	public void TheFreeGiftIsReadyOnceItsTimeHasCome() {
		FreeGiftManager.instance.Reset();
		FreeGiftManager gift = FreeGiftManager.instance;
		// After Reset, the first Update makes a gift ready, and only the second Update marks it as
		// offered.
		gift.Update();
		Assert.Equal(FreeGiftStates.ReadyForOpening, gift.state);
		Assert.False(gift.currentGiftHasBeenOffered);
		gift.Update();
		Assert.True(gift.currentGiftHasBeenOffered);

		// Opening starts the next wait. The time left reads 5:59:.., just under six hours, and the
		// countdown is not displayed yet.
		gift.GiftOpened();
		Assert.Equal(FreeGiftStates.Waiting, gift.state);
		Assert.Equal(1, gift.nrOfGiftsClaimed);
		Assert.StartsWith("5:59:", gift.GetTimeUntilNextGift());
		Assert.False(gift.ShouldTimeBeDisplayed());

		// Moving nextGiftTime into the past makes the next Update ready again, with the time left
		// shown as 0:00:00.
		gift.nextGiftTime = DateTime.Now.AddSeconds(-1);
		gift.Update();
		Assert.Equal(FreeGiftStates.ReadyForOpening, gift.state);
		Assert.Equal("0:00:00", gift.GetTimeUntilNextGift());
	}
}
