using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Launch, the main screen, a single-player round, the continue offer and the end screen.
	/// </summary>
	public class RoundTests
	{
		// Waits from a round's start tap to a jump late in each revolution (a perfect one), in the
		// first arena and in the second.
		static readonly string[] kFirstArena = { "4.4", "2.07", "2.03", "1.97", "1.83", "1.83", "1.77", "1.67", "1.63" };
		static readonly string[] kSecondArena = { "4.13", "1.7", "1.7", "1.63", "1.53", "1.5", "1.53", "1.6", "1.63", "1.57" };

		static string Jumps(string[] waits, int from, int to)
		{
			string script = string.Empty;
			for (int i = from; i < to; i++)
			{
				script += "wait " + waits[i] + "\ntap 540 960\n";
			}
			return script;
		}

		static string Round(string[] waits, int jumps)
		{
			return "tap 540 960\n" + Jumps(waits, 0, jumps);
		}

		[Fact]
		public void LaunchLoadsTheMainGameAfterASecondAndForgetsTheSavedMode()
		{
			HostRun run = new HostRun();
			string output = run.Play("wait 0.5\nshow\nwait 1\nshow\nwait 1.5\nclick ModeButton\nwait 2\nshow\nquit\n");
			Assert.DoesNotContain("UI state", HostRun.Between(output, "wait 0.5", "wait 1"));
			Assert.DoesNotContain("Awake Main Game!", HostRun.Between(output, "wait 0.5", "wait 1"));
			Assert.Contains("Game: SinglePlayer, IntroState", HostRun.Between(output, "wait 1", "wait 1.5"));
			// The mode button saves two-player mode and reloads the main game, which keeps it.
			Assert.Contains("Making local multiplayer ui", output);
			Assert.Contains("Game: LocalMultiplayer, IntroState", HostRun.After(output, "wait 2"));

			// The loading scene's migration drops the saved mode at the next launch.
			output = run.Play("wait 3\nshow\nquit\n");
			Assert.Contains("UI state: MainScreen\nGame: SinglePlayer, IntroState", output);
		}

		[Fact]
		public void MainScreenStartsOnATapOutsideTheUIAndSavesWhenQuitFromTheExitPanel()
		{
			HostRun run = new HostRun();
			string output = run.Play("wait 1.5\ntap 540 960\nshow\nwait 1.5\nclick ShopButton\nclick ShopVideoButton\nshow\nclick CloseShopButton\n" +
				"key Escape\nshow\nkey escape\nshow\nkey ESCAPE\nclick QuitButton\n");
			// Before the intro animation ends a tap does nothing; a click on a button opens its panel.
			Assert.Contains("Game: SinglePlayer, IntroState", HostRun.Between(output, "tap 540 960", "wait 1.5"));
			Assert.DoesNotContain("Exiting IntroState", output);
			Assert.Contains("UI state: MainScreen, ShopScreen\nGame: SinglePlayer, IntroState\nCoins: 100,", output);
			// Escape opens the exit panel and closes it; quitting from it saves.
			Assert.Contains("Text ExitText: Do you want to quit?", HostRun.Between(output, "key Escape", "key escape"));
			Assert.DoesNotContain("ExitText", HostRun.Between(output, "key escape", "key ESCAPE"));
			Assert.Contains("> click QuitButton\nCleaning tables.\nPlayer Data Saved", output);

			output = run.Play("wait 3\ntap 540 960\nshow\nquit\n");
			Assert.Contains("Exiting IntroState State", output);
			Assert.Contains("Text CountDown: 3\nUI state: InGameScreen\nGame: SinglePlayer, GameplayState\nCoins: 100,", output);
		}

		[Fact]
		public void RoundScoresAJumpARevolutionAndEndsWhenTheRopeHits()
		{
			HostRun run = new HostRun();
			// The second jump comes early: it clears the rope but earns no coins.
			string output = run.Play("wait 3\ntap 540 960\nshow\nwait 4.4\ntap 540 960\nwait 0.1\nshow\nwait 1.6\ntap 540 960\n" +
				"wait 2.4\ntap 540 960\n" + Jumps(kFirstArena, 3, 5) + "wait 0.7\nshow\nwait 1.13\ntap 540 960\n" +
				Jumps(kFirstArena, 6, 9) + "wait 3\nshow\nwait 10\nshow\nclick CollectButton\nquit\n");
			string countdown = HostRun.Between(output, "tap 540 960", "wait 4.4");
			Assert.Contains("Text CountDown: 3\nUI state: InGameScreen\nGame: SinglePlayer, GameplayState", countdown);
			string perfect = HostRun.Between(output, "wait 0.1", "wait 1.6");
			Assert.Contains("Audio: coin", perfect);
			Assert.Contains("Text CoinsChangeText: +2\nText FloatingText(Clone): Perfect!", perfect);
			Assert.Contains("Coins: 2, Score: 0,", perfect);
			// The stats texts follow the coins, the passes and the best.
			Assert.Contains("Text CoinsText: 2\nText ScoreText: 0\nText HighscoreText: 0", perfect);
			string fifth = HostRun.Between(output, "wait 0.7", "wait 1.13");
			// The confetti text floats up from the player's point on the screen (the middle).
			Assert.Contains("Text FloatingText(Clone): 5 Jumps at 540 ", fifth);
			Assert.Contains("Text CoinsText: 8\nText ScoreText: 5\nText HighscoreText: 5", fifth);
			// The first arena's pattern: up, up, down every third revolution.
			Assert.Matches(new Regex("speedUp.*speedUp.*speedDown", RegexOptions.Singleline), output);
			Assert.DoesNotMatch(new Regex("speedDown.*speedUp", RegexOptions.Singleline), output);

			// Nine points, eight of them perfect; the rope hit ends the round, saved, the screenshot shown.
			Assert.Contains("Analytics: Exit Gameplay Session {Score=9, Best Score=9}\nPlayer Data Saved", output);
			Assert.Contains("Coins: 16, Score: 9, Best: 9,", HostRun.Between(output, "wait 3", "wait 10"));
			Assert.Contains("Text CoinsText: 16\nText ScoreText: 9\nText HighscoreText: 9", HostRun.Between(output, "wait 3", "wait 10"));
			Assert.Contains("Image ScreenshotImage: 1080x1920", HostRun.After(output, "wait 10"));

			output = run.Play("wait 3\nshow\nquit\n");
			Assert.Contains("Coins: 18, Score: 9, Best: 9,", output);
		}

		[Fact]
		public void ContinueForFiftyCoinsKeepsTheScoreOnce()
		{
			string output = new HostRun().Play("wait 3\nclick ShopButton\nclick ShopVideoButton\nclick CloseShopButton\n" +
				Round(kFirstArena, 5) + "wait 3.5\nshow\nclick ContinueCoinsButton\nwait 0.1\nshow\nwait 4.3\n" +
				"tap 540 960\nwait 4\nshow\nquit\n");
			Assert.Contains("Text CountDown: 10\nUI state: EndGameScreen\nGame: SinglePlayer, GameOverState\nCoins: 110, Score: 5,", output);
			string continued = HostRun.Between(output, "wait 0.1", "wait 4.3");
			Assert.Contains("Text CoinsChangeText: -50\nText CountDown: 3\nUI state: InGameScreen\nGame: SinglePlayer, GameplayState\nCoins: 60, Score: 5,", continued);
			// One more point, then the rope hits: no second offer.
			string end = HostRun.After(output, "wait 4");
			Assert.Contains("Exit Gameplay Session {Score=6, Best Score=6}", end);
			Assert.DoesNotContain("EndGameScreen\n", end);
			Assert.Contains("UI state: EndGameScreenStep2\nGame: SinglePlayer, GameOverState2\nCoins: 62, Score: 6,", end);
		}

		[Fact]
		public void ContinueOfferNeedsFivePointsAndCoinsRunsOutOrTakesAVideo()
		{
			string output = new HostRun().Play("wait 3\ntap 540 960\nwait 8\nshow\nclick HomeButton\nwait 2\n" +
				Round(kFirstArena, 5) + "wait 3.5\nclick ContinueCoinsButton\nshow\ntap 540 960\nwait 0.1\nshow\nwait 9\nshow\n" +
				"click HomeButton\nwait 2\n" + Round(kFirstArena, 5) + "wait 3.5\nclick ContinueVideoButton\nwait 7\nshow\nquit\n");
			// Under five points there is no offer.
			string shortRound = HostRun.Between(output, "wait 8", "click HomeButton");
			Assert.Contains("UI state: EndGameScreenStep2\nGame: SinglePlayer, GameOverState2\nCoins: 0, Score: 0,", shortRound);
			// Ten coins are too few: the offer stays; a tap outside the buttons skips one second.
			Assert.Contains("Text CountDown: 10\nUI state: EndGameScreen\nGame: SinglePlayer, GameOverState\nCoins: 10,", HostRun.Between(output, "click ContinueCoinsButton", "tap 540 960"));
			Assert.Contains("Text CountDown: 9\nUI state: EndGameScreen", HostRun.Between(output, "wait 0.1", "wait 9"));
			Assert.Contains("UI state: EndGameScreenStep2\nGame: SinglePlayer, GameOverState2\nCoins: 10, Score: 5,", HostRun.Between(output, "wait 9", "click HomeButton"));
			// The video continues with the score; without a jump the rope hits at the first pass.
			string video = HostRun.After(output, "click ContinueVideoButton");
			Assert.Contains("Advertisement: default finished", video);
			Assert.Contains("Exit Gameplay Session {Score=5, Best Score=5}", video);
			Assert.Contains("UI state: EndGameScreenStep2\nGame: SinglePlayer, GameOverState2\nCoins: 20, Score: 5,", video);
		}

		[Fact]
		public void EndScreenRewardFollowsTheScoreTableAndTheArenaMultiplierAndIsCollected()
		{
			string output = new HostRun().Play("wait 3\nclick ShopButton\nclick ShopVideoButton\nclick ShopVideoButton\nclick ShopVideoButton\n" +
				"click CloseShopButton\nclick WorldsButton\nwait 1\nclick NextButton\nwait 1\nclick SelectButton\nclick SelectButton\nwait 2\n" +
				Round(kSecondArena, 10) + "wait 13\nshow\nclick CollectButton\nwait 0.5\nshow\nquit\n");
			Assert.Contains("Enter Gameplay Session {GameMode=0, Character=0, Environment=1}", output);
			// The second arena's own pattern: up, down, up.
			Assert.Matches(new Regex("speedUp.*speedDown.*speedUp", RegexOptions.Singleline), output);
			// Ten points reach the table's second step: ceil(2 * 10 * 0.3) = 6 coins, times 1.5.
			string end = HostRun.Between(output, "wait 13", "click CollectButton");
			Assert.Contains("Text CoinsRewardText: + 9 Coins", end);
			Assert.Contains("Coins: 20, Score: 10, Best: 10,", end);
			Assert.Contains("UI state: EndGameShowLeaderboards\nGame: SinglePlayer, GameOverState2\nCoins: 29,", HostRun.After(output, "wait 0.5"));
		}
	}
}
