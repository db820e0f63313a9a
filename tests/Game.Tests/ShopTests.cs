/*
 * Drives the game through HostRun scripts of text commands and checks the printed output for
 * buying, selecting and using power-ups, for the coin shop's store products and for videos that
 * grant coins. Each test builds one script and plays it as a launch. It then slices the output
 * with HostRun.Between and HostRun.After around the echoed commands and checks what was printed
 * between them. Tests that keep one HostRun play a second launch to check what the first one
 * saved. The paid-store test sets Console.Out and the billing pay flag itself and restores both in
 * a finally block.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Power-ups, the coin shop through the store stand-in, and rewarded videos for coins.
	/// </summary>
	public class ShopTests
	{
		// Shop videos for coins, then a trip to the arena picker and back: the power-up shop sets
		// up its buttons with the coins it sees when the scene loads.
		static string Coins(int videos)
		{
			// The wait 3 lets the main screen come up before the shop is opened. In the video test
			// each video click adds 100 coins, so Coins(2) leaves 200 and Coins(0) adds no clicks.
			string script = "wait 3\nclick ShopButton\n";
			for (int i = 0; i < videos; i++)
			{
				script += "click ShopVideoButton\n";
			}
			// The trailing wait 3 gives the reloaded main scene time before the caller's next
			// click.
			return script + "click CloseShopButton\nclick WorldsButton\nwait 1\nclick BackButton\nwait 3\n";
		}

		[Fact]
		public void AlienIsBoughtSelectedAndLiftsThePlayerInARound()
		{
			// One HostRun is kept so that the second Play at the end starts from the data this
			// launch saved.
			HostRun run = new HostRun();
			// The first buy click comes before any coins. After Coins(2) the same button buys, and
			// clicking it again selects. The tap starts a round and the swipe sets off the
			// power-up, with shows at 1, 5.5, 7.5 and 8.7 seconds after the swipe.
			string output = run.Play("wait 3\nclick ShopButton\nclick PowerupButton 1\nclick CloseShopButton\n" + Coins(2) +
				"click ShopButton\nclick PowerupButton 1\nwait 1.1\nshow\nclick PowerupButton 1\nshow\n" +
				"tap 540 960\nwait 4.4\nswipe 540 1200 540 600\nwait 1\nshow\nwait 4.5\nshow\nwait 2\nshow\nwait 1.2\nshow\nquit\n");

			// Too few coins: the buy button is not clickable.
			Assert.Contains("> click PowerupButton 1\nError: PowerupButton cannot be clicked now", output);
			// This span holds the shop's show after the purchase and before the select click.
			string bought = HostRun.Between(output, "wait 1.1", "click PowerupButton 1");
			Assert.Contains("Analytics: Buy Powerup {id=0}", output);
			Assert.Contains("Text PowerupName: Alien\nText PowerupDescription: Lifts you over the rope for a while.\nText PowerupButtonLabel: Select\nText PowerupTimer: 14m 59s", bought);
			// Another power-up's button still shows its price, while Alien's label reads Select.
			Assert.Contains("Text PowerupButtonLabel: 150 c", bought);
			Assert.Contains("Coins: 100,", bought);
			// The show right after the select analytics line reports MainScreen as the UI state.
			Assert.Matches(@"Analytics: Select Powerup \{id=0\}\n> show\n(Text .*\n)*UI state: MainScreen\n", output);

			string lifted = HostRun.Between(output, "swipe 540 1200 540 600", "wait 4.5");
			Assert.Contains("Audio: beam", lifted);
			// The slider reads 0.80 one second after the swipe and 0.05 at 5.5 s. Later it climbs
			// to 0.25 and 0.37, rising 0.20 over 2 s and 0.12 over 1.2 s, a steady 0.1 a second.
			Assert.Contains("Text PowerupTitle: Alien\nSlider PowerupTimeSlider: 0.80\n", lifted);
			Assert.Contains("Player OnePlayerActor(Clone): height 1.20, physics off\nPowerup Alien(Clone): on", lifted);
			string cooling = HostRun.Between(output, "wait 4.5", "wait 2");
			Assert.Contains("Slider PowerupTimeSlider: 0.05", cooling);
			Assert.DoesNotContain("Powerup Alien(Clone)", cooling);
			string landed = HostRun.Between(output, "wait 2", "wait 1.2");
			Assert.Contains("Slider PowerupTimeSlider: 0.25", landed);
			// Landing puts the player back on the ground with physics on.
			Assert.Contains("Player OnePlayerActor(Clone): height 0.00, physics on", landed);
			// The rope then knocks the player down: the ended power-up is not ended again, so the
			// cooldown goes on.
			string fallen = HostRun.After(output, "wait 1.2");
			// After the fall the arena line reports rope speed 0, while the slider keeps filling
			// below.
			Assert.Contains("Arena: 0, rope speed 0", fallen);
			Assert.Contains("Slider PowerupTimeSlider: 0.37", fallen);

			// Next launch: still bought and selected, its countdown going on.
			output = run.Play("wait 3\nclick ShopButton\nwait 1.1\nshow\nclick CloseShopButton\ntap 540 960\nwait 1\nshow\nquit\n");
			// An empty button label marks the power-up as bought and selected. The pattern 14m
			// 5\ds accepts any seconds within that minute since the first launch.
			Assert.Matches(@"Text PowerupName: Alien\nText PowerupDescription: [^\n]*\nText PowerupButtonLabel: \nText PowerupTimer: 14m 5\ds", output);
			// One second into the new round, without a swipe, the slider is full.
			Assert.Contains("Text PowerupTitle: Alien\nSlider PowerupTimeSlider: 1.00", output);
		}

		[Fact]
		public void BalloonsPopOneARevolutionAndTheHelpSignShowsInItsWindow()
		{
			// Three videos fund the purchases, and clicking button 2 after button 3 selects. The
			// shows every 2 s after the swipe count the balloons down. After Home, a second round
			// selects from button 2 again and meets the help sign with a jump tap.
			string output = new HostRun().Play(Coins(3) +
				"click ShopButton\nclick PowerupButton 2\nclick PowerupButton 3\nclick PowerupButton 2\n" +
				"tap 540 960\nwait 3.2\nswipe 540 1200 540 600\nshow\nwait 2\nshow\nwait 2\nshow\nwait 2.5\nshow\nwait 6\n" +
				"click HomeButton\nwait 3\nclick ShopButton\nclick PowerupButton 2\n" +
				"tap 540 960\nwait 2.5\nswipe 540 1200 540 600\nwait 1.7\nshow\ntap 540 960\nwait 1\nshow\nquit\n");

			// The second round's select later reports id=2 from the same button 2.
			Assert.Contains("Analytics: Select Powerup {id=1}", output);
			// Right after the swipe the player floats at height 0 with physics off, under 3
			// balloons.
			Assert.Contains("Player OnePlayerActor(Clone): height 0.00, physics off\nPowerup Balloons(Clone): 3 up", HostRun.Between(output, "swipe 540 1200 540 600", "wait 2"));
			Assert.Contains("Powerup Balloons(Clone): 2 up\n", output);
			Assert.Contains("Powerup Balloons(Clone): 1 up\n", output);
			// By 6.5 s after the swipe the last balloon has popped: physics is back on and the
			// score is 3, one point for each balloon.
			string popped = HostRun.Between(output, "wait 2.5", "wait 6");
			Assert.Contains("Player OnePlayerActor(Clone): height 0.00, physics on", popped);
			Assert.DoesNotContain("Powerup Balloons", popped);
			Assert.Contains("Score: 3,", popped);

			string help = HostRun.After(output, "wait 1.7");
			Assert.Contains("Analytics: Select Powerup {id=2}", output);
			// The help sound plays before the show 1.7 s after the swipe, inside the sign's
			// window.
			Assert.Contains("Audio: help\n> show\n", help);
			Assert.Contains("Text PowerupTitle: Help Sign\n", help);
			Assert.Contains("Player OnePlayerActor(Clone): height 0.00, physics on\nPowerup HelpSign(Clone): on", help);
			// The jump tap hides the sign and scores a point.
			string jumped = HostRun.After(help, "wait 1");
			Assert.Contains("Powerup HelpSign(Clone): off", jumped);
			Assert.Contains("Score: 1,", jumped);
		}

		[Fact]
		public void CoinShopListsTheStoreProductsAndTheStoreAnswersUnpaid()
		{
			// ShopItemButton 2 is the second product, the 1500-coin one.
			string output = new HostRun().Play("wait 3\nclick ShopButton\nshow\nclick ShopItemButton 2\nshow\nclick RestoreButton\nshow\nquit\n");

			Assert.Contains("Text ShopItemTitle: Coins 500\nText ShopItemDescription: A small bag of 500 coins\nText ShopItemButtonLabel: $0.99\n" +
				"Text ShopItemTitle: Coins 1500\nText ShopItemDescription: A chest of 1500 coins\nText ShopItemButtonLabel: $2.99\n" +
				"Text ShopItemTitle: Coins 5000\nText ShopItemDescription: A vault of 5000 coins\nText ShopItemButtonLabel: $7.99\n", output);
			string bought = HostRun.Between(output, "click ShopItemButton 2", "click RestoreButton");
			// With the pay flag at its default, the store finds the product but reports it unpaid,
			// so coins stay at 0.
			Assert.Contains("Found Product\nStore: coins_medium not paid\n", bought);
			Assert.Contains("Coins: 0,", bought);
			string restored = HostRun.After(output, "click RestoreButton");
			// Restore answers with zero purchases before the next show.
			Assert.Contains("Store: restored 0 purchases\n> show", restored);
			// The spinner goes off once the store has answered.
			Assert.DoesNotContain("ShopSpinnerText", HostRun.After(output, "click ShopItemButton 2"));
		}

		[Fact]
		public void PaidStoreGrantsTheProductsCoinsAndSavesThem()
		{
			HostRun run = new HostRun();
			// HostRunner.Run is called directly so that the pay flag can be set around the whole
			// run. Console.Out is swapped for a StringWriter to read back what the host prints.
			TextWriter console = Console.Out;
			StringWriter captured = new StringWriter();
			VoxelBusters.NativePlugins.Billing.PayForTesting = true;
			try
			{
				Console.SetOut(captured);
				HostRunner.Run(new StringReader("wait 3\nclick ShopButton\nclick ShopItemButton 2\nshow\nquit\n"), run.DataFolder, 1080, 1920);
			}
			finally
			{
				// The finally block restores the writer and the flag even if Run throws, so other
				// tests keep the unpaid store.
				Console.SetOut(console);
				VoxelBusters.NativePlugins.Billing.PayForTesting = false;
			}
			// Line endings are normalised so the \n patterns match on any platform.
			string output = captured.ToString().Replace("\r\n", "\n");
			Assert.Contains("Store: coins_medium paid\n", output);
			Assert.Contains("Player Data Saved\n> show", output);
			Assert.Contains("Coins: 1500,", output);

			// A fresh launch on the same data folder still shows 1500, which proves the coins were
			// saved.
			Assert.Contains("Coins: 1500,", run.Play("wait 3\nshow\nquit\n"));
		}

		[Fact]
		public void VideosGiveCoinsAndTheFreeCoinsButtonLocksAcrossLaunches()
		{
			HostRun run = new HostRun();
			// The script has two free-coin clicks, one shop video, then three rounds of wait 10
			// each. The first round offers the watch-ad button, the second is also one player, and
			// the third is the two-player mode started with a tap at 270 960.
			string output = run.Play("wait 3\nclick FreeCoinsButton\nwait 1.1\nshow\nclick FreeCoinsButton\n" +
				"click ShopButton\nclick ShopVideoButton\nshow\nclick CloseShopButton\n" +
				"tap 540 960\nwait 10\nshow\nclick GameOverWatchAdButton\nshow\nclick HomeButton\nwait 3\n" +
				"tap 540 960\nwait 10\nshow\nclick HomeButton\nwait 3\n" +
				"click ModeButton\nwait 3\ntap 270 960\nwait 10\nshow\nquit\n");

			// Right after use the free coins button counts down from 29m 5x s, and the 100 coins
			// have arrived.
			Assert.Matches(@"Text FreeCoinsTimeLeft: 29m 5\ds\n(.*\n)*Coins: 100,", HostRun.Between(output, "wait 1.1", "click FreeCoinsButton"));
			Assert.Contains("> click FreeCoinsButton\nError: FreeCoinsButton cannot be clicked now", output);
			// The shop video adds another 100.
			Assert.Contains("Coins: 200,", HostRun.Between(output, "click ShopVideoButton", "click CloseShopButton"));

			string gameOver = HostRun.Between(output, "wait 10", "click GameOverWatchAdButton");
			Assert.Contains("Text GameOverWatchAdButtonLabel: Watch a video", gameOver);
			string watched = HostRun.Between(output, "click GameOverWatchAdButton", "click HomeButton");
			Assert.Contains("Analytics: GameOver WatchAd", watched);
			Assert.DoesNotContain("GameOverWatchAdButtonLabel", watched);
			// Watching the video hides the button and adds 100 more, for 300.
			Assert.Contains("Coins: 300,", watched);
			// Offered again at the next game over, not to two players.
			string[] rounds = output.Split("> wait 10\n");
			Assert.Contains("Text GameOverWatchAdButtonLabel: Watch a video", rounds[2]);
			Assert.Contains("Game: LocalMultiplayer, GameOverState2", rounds[3]);
			Assert.DoesNotContain("GameOverWatchAdButtonLabel", rounds[3]);

			// Next launch: still locked, the time left going on.
			output = run.Play("wait 3\nclick FreeCoinsButton\nshow\nquit\n");
			Assert.Contains("Error: FreeCoinsButton cannot be clicked now", output);
			// \d+s takes any seconds, since the minutes may still read 29.
			Assert.Matches(@"Text FreeCoinsTimeLeft: 29m \d+s", output);
			Assert.Contains("Coins: 300,", output);
		}
	}
}
