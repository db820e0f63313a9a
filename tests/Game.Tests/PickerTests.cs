using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Two players, the character and arena pickers and the customization panel, played through
	/// the host.
	/// </summary>
	public class PickerTests
	{
		// The intro animation ends 1.5 s into the main game; a round's rope comes round 4.4 s
		// after the starting tap, then every 2 s.
		const string Launch = "wait 3\n";

		static int Count(string output, string line)
		{
			return Regex.Matches(output, Regex.Escape(line)).Count;
		}

		[Fact]
		public void TwoPlayersJumpOnTheirHalvesShareTheScoreAndKeepTheBest()
		{
			HostRun run = new HostRun();
			string first = run.Play(Launch + "click ModeButton\nwait 3\ntap 270 960\nwait 4.3\ntap 270 960\nwait 0.1\nshow\n"
				+ "tap 810 960\nwait 1.95\ntap 270 960\ntap 810 960\nwait 5\nshow\nquit\n");
			Assert.Contains("Player PlayerOne: Character1 Hair0 Cloth0, height 0.4", first);
			Assert.Contains("Player PlayerTwo: Character1 Hair0 Cloth0, height 0.0", first);
			Assert.Contains("Game: LocalMultiplayer, GameOverState2", first);
			Assert.Contains("UI state: EndGameScreenStep2", first);
			Assert.Contains("Best two players: 2", first);
			Assert.Contains("Text ScoreText: 2\nText HighscoreText: 2", first);

			// A launch starts with one player (the loading scene drops the saved mode). Then only
			// player one jumps, its finger sliding into the other half before it lifts, so player
			// two's hit ends the round at once and the best stays.
			string second = run.Play(Launch + "show\nclick ModeButton\nwait 3\ntap 270 960\nwait 4.2\nswipe 270 960 810 960\nwait 0.1\nshow\n"
				+ "wait 4\nshow\nquit\n");
			Assert.Contains("Game: SinglePlayer, IntroState", second);
			Assert.Contains("Player PlayerOne: Character1 Hair0 Cloth0, height 0.4", HostRun.Between(second, "wait 0.1", "wait 4"));
			Assert.Contains("Game: LocalMultiplayer, GameOverState2", second);
			Assert.Contains("Best two players: 2", second);
		}

		[Fact]
		public void TurningTheDeviceSwitchesModesOnlyBetweenPortraitAndLandscape()
		{
			string output = new HostRun().Play(Launch + "orient LandscapeLeft\nshow\norient FaceUp\norient LandscapeRight\nshow\n"
				+ "orient Portrait\nshow\nquit\n");
			Assert.Contains("Game: LocalMultiplayer, IntroState", output);
			Assert.Contains("Player PlayerTwo: Character1 Hair0 Cloth0, height 0.0", output);
			// Flat, or from one landscape side to the other, loads nothing again.
			Assert.Equal(1, Count(output, "Finished loading two player mode"));
			Assert.Contains("Game: SinglePlayer, IntroState", output);
			Assert.Equal(2, Count(output, "Finished loading player"));

			// Launched in landscape: after the intro, the two players and no one-player actor.
			output = new HostRun().Play("orient LandscapeLeft\n" + Launch + "show\nquit\n");
			Assert.Contains("Game: LocalMultiplayer, IntroState", output);
			Assert.Contains("Player PlayerTwo: Character1 Hair0 Cloth0, height 0.0", output);
			Assert.DoesNotContain("Player OnePlayerActor", output);
		}

		[Fact]
		public void BoughtCharacterIsSelectedAndShownByThePlayer()
		{
			HostRun run = new HostRun();
			string output = run.Play(Launch + "click FreeCoinsButton\nclick CharactersButton\nwait 1\nshow\nclick NextButton\nwait 1\nshow\n"
				+ "click SelectButton\nshow\nclick SelectButton\nwait 3\nshow\nquit\n");
			Assert.Contains("Text Pagination: 1 / 4", output);
			Assert.Contains("Text CharacterName: Alex", output);
			Assert.Contains("Text Pagination: 2 / 4", output);
			Assert.Contains("Text SelectButtonLabel: Buy 100c", output);
			Assert.Contains("Coins: 0,", output);
			Assert.Equal(2, Count(output, "Text SelectButtonLabel: Select"));
			Assert.Contains("Game: SinglePlayer, IntroState", output);
			Assert.Contains("Player OnePlayerActor: Character2 Hair0 Cloth0", output);

			Assert.Contains("Player OnePlayerActor: Character2 Hair0 Cloth0", run.Play(Launch + "show\nquit\n"));
		}

		[Fact]
		public void LockedCharacterNeedsTheCoinsSwipeBrowsesAndBackKeepsThePick()
		{
			string output = new HostRun().Play(Launch + "click CharactersButton\nwait 1\nswipe 540 960 536 960\nwait 2\nshow\n"
				+ "click SelectButton\nclick BackButton\nwait 3\nshow\nquit\n");
			Assert.Contains("Text Pagination: 2 / 4", output);
			Assert.Contains("Text SelectButtonLabel: Buy 100c", output);
			Assert.Contains("Error: SelectButton cannot be clicked now", output);
			Assert.Contains("Game: SinglePlayer, IntroState", output);
			Assert.Contains("Player OnePlayerActor: Character1 Hair0 Cloth0", output);
		}

		[Fact]
		public void TwoPlayerPicksGoToBothActorsAndTheLocalCache()
		{
			HostRun run = new HostRun();
			// In two-player mode a locked character is taken without buying.
			string output = run.Play(Launch + "click ModeButton\nwait 3\nclick CharactersButton\nwait 1\nshow\n"
				+ "click NextButtonP2\nclick NextButtonP2\nclick NextButton\nwait 1\nclick SelectButton\nwait 3\nshow\nquit\n");
			Assert.Contains("Text Pagination: 1 / 4", output);
			Assert.Contains("Text PaginationP2: 1 / 4", output);
			Assert.Contains("Player PlayerOne: Character2 Hair0 Cloth0", output);
			Assert.Contains("Player PlayerTwo: Character3 Hair0 Cloth0", output);

			string again = run.Play(Launch + "click ModeButton\nwait 3\nshow\nclick CharactersButton\nwait 1\nshow\nquit\n");
			Assert.Contains("Player PlayerTwo: Character3 Hair0 Cloth0", again);
			Assert.Contains("Text Pagination: 2 / 4", again);
			Assert.Contains("Text PaginationP2: 3 / 4", again);
		}

		[Fact]
		public void BoughtArenaIsSelectedAndItsRopeTurnsInTheNextRound()
		{
			// 300 coins: the main screen's video and the end screen's video after two short rounds.
			string round = "tap 540 960\nwait 8\nclick GameOverWatchAdButton\nclick HomeButton\nwait 3\n";
			string output = new HostRun().Play(Launch + "click FreeCoinsButton\n" + round + round
				+ "click WorldsButton\nwait 1\nshow\nclick NextButton\nwait 1\nshow\nclick SelectButton\nshow\n"
				+ "click SelectButton\nwait 3\nshow\ntap 540 960\nwait 4\nshow\nquit\n");
			Assert.Contains("Text Pagination: 1 / 3", output);
			Assert.Contains("Text CoinsText: 300", HostRun.Between(output, "click WorldsButton", "click NextButton"));
			Assert.Contains("Turning Arena2: 245 degrees", output);
			Assert.Contains("Turning Arena2: 314 degrees", output);
			Assert.Contains("Text WorldName: Beach", output);
			Assert.Contains("Text SelectButtonLabel: 300 Coins", output);
			Assert.Contains("Text CoinsText: 0\n", output);
			Assert.Contains("Coins: 0,", output);
			Assert.Contains("Arena: 1, rope speed 0", output);
			// The Beach's rope starts at 180 and speeds up by 25 as it starts.
			Assert.Contains("Arena: 1, rope speed 205", output);
		}

		[Fact]
		public void ArenaTooDearCannotBeBoughtAndBackKeepsTheArena()
		{
			string output = new HostRun().Play(Launch + "click WorldsButton\nwait 1\nclick NextButton\nwait 1\nshow\n"
				+ "click SelectButton\nclick BackButton\nwait 3\nshow\nquit\n");
			Assert.Contains("Text SelectButtonLabel: 300 Coins", output);
			Assert.Contains("Error: SelectButton cannot be clicked now", output);
			Assert.Contains("Game: SinglePlayer, IntroState", output);
			Assert.Contains("Arena: 0, rope speed 0", output);
		}

		[Fact]
		public void CustomizedLookIsPricedBoughtSavedAndCancelRestoresIt()
		{
			HostRun run = new HostRun();
			string output = run.Play(Launch + "click FreeCoinsButton\nclick CustomizeButton\nshow\nclick NextHairButton\nclick NextHairColorButton\nshow\n"
				+ "click MaleButton\nclick DarkSkinButton\nclick NextClothesButton\nshow\nclick CustomizeBuyButton\nshow\nquit\n");
			Assert.Contains("Text CustomizeBuyButtonLabel: Select", output);
			Assert.Contains("Text CustomizeBuyButtonLabel: 30 Coins", output);
			Assert.Contains("HairID: 1, HairColorId: 1, SkinAndClothes: 0", output);
			// Male, then dark skin, then the next outfit drawn for them.
			Assert.Contains("SkinAndClothes: 4", output);
			Assert.Contains("SkinAndClothes: 6", output);
			Assert.Contains("Text CustomizeBuyButtonLabel: 70 Coins", output);
			Assert.Contains("Coins: 30,", output);
			Assert.Contains("Player OnePlayerActor: Character1 Hair1 Cloth7", output);

			// Saved; owned parts cost nothing, and Cancel undoes a change.
			string again = run.Play(Launch + "show\nclick CustomizeButton\nclick PreviousHairButton\nshow\nclick CancelCustomizeButton\nshow\nquit\n");
			Assert.Contains("Player OnePlayerActor: Character1 Hair0 Cloth7", again);
			Assert.Contains("Text CustomizeBuyButtonLabel: Select", again);
			Assert.Equal(2, Count(again, "Player OnePlayerActor: Character1 Hair1 Cloth7"));
			Assert.Contains("Coins: 30,", again);
		}

		[Fact]
		public void UnownedLookCannotBeBoughtWithoutTheCoins()
		{
			// Previous from the first hair wraps round to the last.
			string output = new HostRun().Play(Launch + "click CustomizeButton\nclick PreviousHairButton\nshow\nclick CustomizeBuyButton\n"
				+ "click CancelCustomizeButton\nshow\nquit\n");
			Assert.Contains("Text CustomizeBuyButtonLabel: 50 Coins", output);
			Assert.Contains("Player OnePlayerActor: Character1 Hair2 Cloth0", output);
			Assert.Contains("Error: CustomizeBuyButton cannot be clicked now", output);
			Assert.Contains("Player OnePlayerActor: Character1 Hair0 Cloth0", output);
			Assert.Contains("UI state: MainScreen\n", output);
		}
	}
}
