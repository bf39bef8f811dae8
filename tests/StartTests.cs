/*
 * Checks the first menu after start: the logo, the score and best labels, a Play label inside a
 * ButtonExtra, and five menu icons, each inside a scaling button.
 */
using System.Linq;
using Xunit;

public class StartTests {
	[Fact]
	public void TheGameStartsOnTheMenu() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Screen screen = game.Dump();

			Assert.NotNull(screen.Sprite("Logo"));
			Assert.NotNull(screen.Label("Score"));
			Assert.NotNull(screen.Label("Best"));
			Screen.Node play = screen.Label("Play");
			Assert.Equal("ButtonExtra", play.parent.type);
			foreach (string button in new string[] { "Button_Stats", "Button_Decks", "Button_Share", "Button_Leaderboards_Android", "Button_Settings" }) {
				Assert.Equal("FButtonScale", screen.Sprite(button).parent.type);
			}
		}
	}
}
