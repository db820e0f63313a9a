/*
 * Checks languages, sound, panels, saved progress and replay, mostly by running the host as a
 * child process through HostRun and searching the output after each command's echo. Two tests run
 * the host inside this process instead: PlayOnDevice swaps the UI culture and Console.Out around
 * HostRunner.Run, and the popup test drives HostRunner.Start and Execute one command at a time so
 * it can build UI objects between them. Those swaps change process-wide state, which holds only
 * because the assembly turns off parallel test runs. Reusing one data folder across several runs
 * is how a test sees what a relaunch keeps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Languages, sound, panels, saved progress, record and replay.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// Three seconds takes the launch past the main game's intro, so the main screen's buttons
		/// and taps respond.
		/// </summary>
		const string Start = "wait 3\n";
		/// <summary>
		/// A full single-player round that scores three: the starting tap, a jump 4.4 s later, two
		/// more jumps with the last held for 0.3 s, then four seconds for the rope to end it. It
		/// begins with the same wait as Start, which the sound test relies on when it cuts that
		/// off.
		/// </summary>
		const string Round = "wait 3\ntap 540 960\nwait 4.4\ntap 540 960\nwait 2.05\ntap 540 960\nwait 1.85\nhold 540 960 0.3\nwait 4\n";

		/// <summary>
		/// Runs the host in this process on a machine whose language is the culture given.
		/// </summary>
		static string PlayOnDevice(string culture, string folder, string commands)
		{
			// Both the culture and the console are put back in finally, so a run that throws
			// leaves neither swapped for the tests that follow.
			CultureInfo saved = CultureInfo.CurrentUICulture;
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			// The culture stands for the device language the game reads: de-DE is one it lacks,
			// pt-BR one it has.
			CultureInfo.CurrentUICulture = new CultureInfo(culture);
			Console.SetOut(output);
			try
			{
				// Commands come from a StringReader rather than a file; the 1080 by 1920 screen
				// puts the middle at 540 960, where the scripts tap.
				HostRunner.Run(new StringReader(commands), folder, 1080, 1920);
			}
			finally
			{
				Console.SetOut(console);
				CultureInfo.CurrentUICulture = saved;
			}
			return output.ToString();
		}

		[Fact]
		public void PickedLanguageChangesTheTextsAndComesBackAtTheNextLaunch()
		{
			HostRun run = new HostRun();
			string first = run.Play(Start + "click SettingsButton\nclick LanguagesButton\nshow\nclick Português\nshow\nquit\n");
			Assert.Contains("Text LanguageButtonLabel: English", first);
			Assert.Contains("Text LanguageButtonLabel: Português", first);
			// Before the pick the main screen still shows English.
			Assert.Contains("Text PlayText: Tap to play", HostRun.Before(first, "click Português"));
			string picked = HostRun.After(first, "click Português");
			Assert.Contains("Changed Language to: Português", picked);
			Assert.Contains("Text PlayText: Toque para jogar", picked);
			Assert.Contains("Text SettingsTitle: Configurações", picked);
			Assert.Contains("UI state: MainScreen, SettingsScreen\n", picked);

			// Same data folder, so this launch finds the saved pick "pt".
			string second = run.Play(Start + "show\nquit\n");
			Assert.Contains("Has Language already set: pt", second);
			Assert.Contains("Text PlayText: Toque para jogar", second);
		}

		[Fact]
		public void DeviceLanguageIsUsedWhenSupportedAndASavedPickWins()
		{
			// One folder for all three runs, and their order matters: the first has nothing saved,
			// the second saves English while the device is Portuguese, the third shows that saved
			// pick winning.
			string folder = new HostRun().DataFolder;
			string unsupported = PlayOnDevice("de-DE", folder, Start + "show\nquit\n");
			Assert.Contains("The device language is not available in the current application. Loading default.", unsupported);
			Assert.Contains("Text PlayText: Tap to play", unsupported);

			string device = PlayOnDevice("pt-BR", folder, Start + "show\nclick SettingsButton\nclick LanguagesButton\nclick English\nquit\n");
			Assert.Contains("Text PlayText: Toque para jogar", device);
			Assert.Contains("Changed Language to: English", device);

			string saved = PlayOnDevice("pt-BR", folder, Start + "show\nquit\n");
			Assert.Contains("Has Language already set: en", saved);
			Assert.Contains("Text PlayText: Tap to play", saved);
		}

		[Fact]
		public void SoundOffIsSavedAndSilencesButtonsBeepsAndClips()
		{
			HostRun run = new HostRun();
			// Start already ran, so Round's own leading "wait 3" is cut off to keep the round's
			// tap times.
			string first = run.Play(Start + "click SettingsButton\nclick SoundButton\nclick CloseSettingsButton\n" + Round.Substring(Start.Length) + "quit\n");
			Assert.Contains("Audio: click", HostRun.Before(first, "click SoundButton"));
			string off = HostRun.After(first, "click SoundButton");
			Assert.DoesNotContain("Audio: click", off);
			Assert.DoesNotContain("Audio: beep", off);
			Assert.DoesNotContain("Audio: jump", off);
			Assert.DoesNotContain("Audio: swoosh", off);
			// The coin clip is still logged, marked silent, while the click, beep, jump and swoosh
			// sounds are not logged at all.
			Assert.Contains("Audio: coin (silent)", off);
			Assert.Contains("Analytics: Exit Gameplay Session", off);

			// Sound off was saved, so the shop clicks before the toggle are silent and those after
			// it click again.
			string second = run.Play(Start + "click ShopButton\nclick CloseShopButton\nclick SettingsButton\nclick SoundButton\nclick CloseSettingsButton\nclick ShopButton\nquit\n");
			Assert.DoesNotContain("Audio: click", HostRun.Before(second, "click SoundButton"));
			Assert.Contains("Audio: click", HostRun.After(second, "click SoundButton"));
		}

		[Fact]
		public void PanelsOpenAndCloseAndTheModalOnesBlockTheMainScreenTap()
		{
			// The tap with Settings open and the tap with the shop open must start nothing; only
			// the tap after the shop closes leaves the intro.
			string output = new HostRun().Play(Start + "click SettingsButton\ntap 540 960\nclick CreditsButton\nshow\nclick CloseCreditsButton\n"
				+ "click CloseSettingsButton\nclick ShopButton\ntap 540 960\nshow\nclick CloseShopButton\nshow\ntap 540 960\nshow\nquit\n");
			Assert.Contains("UI state: MainScreen, SettingsScreen, CreditScreen\n", output);
			Assert.Contains("UI state: MainScreen, ShopScreen\n", output);
			string closed = HostRun.After(output, "click CloseShopButton");
			Assert.Contains("UI state: MainScreen\nGame: SinglePlayer, IntroState", closed);
			Assert.DoesNotContain("Exiting IntroState", HostRun.Before(output, "click CloseShopButton"));
			Assert.Contains("Exiting IntroState", closed);
			Assert.Contains("Game: SinglePlayer, GameplayState", closed);
		}

		[Fact]
		public void PopupPanelAndShowCanvasShowAndHideTheirCanvasGroups()
		{
			string folder = new HostRun().DataFolder;
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			int pressed = 0;
			try
			{
				// Start and Execute instead of Run, so the panel and label below exist in the
				// scene before the commands that find them by name.
				HostRunner.Start(folder, 1080, 1920);
				HostRunner.Execute("wait 3");
				GameObject panel = new GameObject("ShowCanvasPanel", typeof(CanvasGroup), typeof(UIShowCanvas));
				GameObject label = new GameObject("ShowCanvasText", typeof(Text));
				label.GetComponent<Text>().text = "Shown";
				label.transform.SetParent(panel.transform, false);
				// Called straight on the instance; the callback counts how many clicks reach the
				// button.
				UIPopupPanel.Instance.ShowPopup("Title", "Message", "OK", () => pressed++);
				HostRunner.Execute("show");
				HostRunner.Execute("click PopupButton");
				// HidePopup and ShowCanvasGroup false are both sent by name through the call
				// command, so the second click must be refused and pressed stays at 1.
				HostRunner.Execute("call PopupPanel UIPopupPanel.HidePopup");
				HostRunner.Execute("call ShowCanvasPanel UIShowCanvas.ShowCanvasGroup false");
				HostRunner.Execute("show");
				HostRunner.Execute("click PopupButton");
				HostRunner.Execute("call ShowCanvasPanel UIShowCanvas.ShowCanvasGroup true");
				HostRunner.Execute("show");
				HostRunner.Execute("quit");
			}
			finally
			{
				Console.SetOut(console);
			}
			string text = output.ToString();
			// After finds the first echo of "show", so shown holds everything from the first show
			// on.
			string shown = HostRun.After(text, "show");
			Assert.Contains("Text PopupTitle: Title\nText PopupMessage: Message\nText PopupButtonLabel: OK", shown);
			Assert.Contains("Text ShowCanvasText: Shown", shown);
			Assert.Equal(1, pressed);
			string hidden = HostRun.After(text, "call ShowCanvasPanel UIShowCanvas.ShowCanvasGroup false");
			// Before cuts hidden at the next click, leaving only the show between the two hiding
			// calls and that click.
			Assert.DoesNotContain("Text PopupTitle", HostRun.Before(hidden, "click PopupButton"));
			Assert.DoesNotContain("Text ShowCanvasText", HostRun.Before(hidden, "click PopupButton"));
			Assert.Contains("Error: PopupButton cannot be clicked now", hidden);
			Assert.Contains("Text ShowCanvasText: Shown", HostRun.After(hidden, "call ShowCanvasPanel UIShowCanvas.ShowCanvasGroup true"));
		}

		[Fact]
		public void CoinsAndBestScoreSurviveARelaunch()
		{
			HostRun run = new HostRun();
			// Six coins: the four of the round plus those the Collect button adds.
			string round = run.Play(Round + "click CollectButton\nwait 1\nshow\nquit\n");
			Assert.Contains("Coins: 6, Score: 3, Best: 3", round);
			Assert.Contains("Coins: 6, Score: 3, Best: 3", run.Play(Start + "show\nquit\n"));
		}

		[Fact]
		public void RecordedRoundIsSavedOnQuitAndReplaysAtItsTimesWithItsHolds()
		{
			HostRun run = new HostRun();
			// No Collect here, so four coins; quitting writes the recording to replay.dat in the
			// data folder.
			string recorded = run.Play(Round + "show\nquit\n");
			Assert.Contains("Coins: 4, Score: 3, Best: 3", recorded);
			PlayerGameRecordingData data = PlayerGameRecordingData.Load(Path.Combine(run.DataFolder, "replay.dat"));
			// Four inputs in Round, four keyframes; the last is the held jump, whose hold is
			// checked as 8/30 s to three decimals.
			Assert.Equal(4, data.KeyFrames.Count);
			Assert.Equal(8f / 30f, data.KeyFrames[3].TimeHeld, 3);

			// The scene command takes a frame: the round starts on the frame it did when recorded.
			string replayed = run.Play("scene replay\nwait 2.967\ntap 540 960\nwait 14\nshow\nquit\n");
			MatchCollection pushes = Regex.Matches(replayed, @"Pushing Jump at ([0-9.]+)");
			// The class also takes E and a minus sign, so a hold printed in exponent form, such as
			// 1E-05, still matches.
			MatchCollection holds = Regex.Matches(replayed, @"Wait for ([0-9.E-]+) at");
			Assert.Equal(4, pushes.Count);
			Assert.Equal(4, holds.Count);
			// Index 0 is left out of the time check; the counts above still include it.
			for (int i = 1; i < 4; i++)
			{
				Assert.Equal(data.KeyFrames[i].TimePush, float.Parse(pushes[i].Groups[1].Value, CultureInfo.InvariantCulture), 3);
				Assert.Equal(data.KeyFrames[i].TimeHeld, float.Parse(holds[i].Groups[1].Value, CultureInfo.InvariantCulture), 3);
			}
			Assert.Contains("Analytics: Exit Gameplay Session {Score=3, Best Score=3}", replayed);
			// Eight coins: the four saved by the recorded run plus four from the replayed round in
			// the same folder.
			Assert.Contains("Coins: 8, Score: 3, Best: 3", replayed);
		}
	}
}
