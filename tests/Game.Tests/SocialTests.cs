/*
 * Plays scripted rounds through HostRun and checks leaderboards, Facebook login and requests, Game
 * Center sign-in and sharing by the printed output. Round builds a round's taps for a given number
 * of jumps. Board parses the last shown leaderboard into rows, and Defaults builds the expected
 * top ten from fixed default rows plus any inserted ones. At finds a text and fails when it is
 * missing, so its positions can order events. Tests that keep one HostRun check in a later launch
 * what the first launch saved.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Leaderboards, Facebook, Game Center and sharing, played through the host.
	/// </summary>
	public class SocialTests
	{
		// Seconds between the taps that clear the first arena's rope, one jump a revolution.
		static readonly string[] kJumpWaits = ("4.2333,2.0667,2.0333,2,1.8333,1.8333,1.8,1.6333,1.6667,1.6667,1.7333,1.7333,1.7333," +
			"1.5667,1.5667,1.5333,1.4333,1.4333,1.4667,1.5,1.5,1.5,1.3667,1.3667,1.3667,1.2667").Split(',');

		/// <summary>
		/// From the main screen: the start tap, the jumps, the rope's hit, and at 5 points or more
		/// the continue offer running out, to the end screen.
		/// </summary>
		static string Round(int jumps)
		{
			// Each jump is a wait from kJumpWaits followed by a tap. The array has 26 entries, so
			// more than 26 jumps would index past its end.
			StringBuilder commands = new StringBuilder("tap 540 960\n");
			for (int i = 0; i < jumps; i++)
			{
				commands.Append("wait " + kJumpWaits[i] + "\ntap 540 960\n");
			}
			// At 5 points or more the continue offer must run out, so the wait is 15 s instead of
			// 4. For example, Round(6) ends with wait 15 and Round(1) with wait 4.
			commands.Append(jumps >= 5 ? "wait 15\n" : "wait 4\n");
			return commands.ToString();
		}

		/// <summary>The board's rows ("rank name score") in the last show.</summary>
		static List<string> Board(string output)
		{
			List<string> rows = new List<string>();
			// Only text after the last echoed show is parsed. Without a show, LastIndexOf gives -1
			// and Substring throws.
			string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
			string row = null;
			foreach (string line in shown.Split('\n'))
			{
				string text = line.TrimEnd('\r');
				if (text.StartsWith("Text RankNumber: ") || text.StartsWith("Text RankName: "))
				{
					// The number and name are joined into the pending row, so "Text RankNumber:
					// 10" followed by a name line gives "10 " plus the name.
					row = (row == null ? "" : row + " ") + text.Substring(text.IndexOf(": ") + 2);
				}
				else if (text.StartsWith("Text RankScore: "))
				{
					// 16 is the length of "Text RankScore: ", so the score is appended and the row
					// resets for the next entry.
					rows.Add(row + " " + text.Substring(16));
					row = null;
				}
			}
			return rows;
		}

		static List<string> Defaults(params string[] inserted)
		{
			List<string> rows = new List<string>() { "Player Ten 500", "Player Eight 350", "Player Nine 250", "Player Five 175",
				"Player Six 120", "Player Seven 70", "Player Four 55", "Player Three 35", "Player Two 25", "Player One 10" };
			rows.AddRange(inserted);
			// Rows are sorted by their last number, highest first, and List.Sort does not keep the
			// order of ties.
			rows.Sort((a, b) => int.Parse(b.Substring(b.LastIndexOf(' '))).CompareTo(int.Parse(a.Substring(a.LastIndexOf(' ')))));
			// The ten defaults guarantee at least ten rows. Inserting 26 gives 500…35, 26, 25, so
			// 26 ranks 9th and the 10-point row drops.
			rows = rows.GetRange(0, 10);
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i] = (i + 1) + " " + rows[i];
			}
			return rows;
		}

		static int At(string output, string text)
		{
			// An ordinal search gives positions that the tests compare to order events in the
			// output.
			int at = output.IndexOf(text, StringComparison.Ordinal);
			Assert.True(at >= 0, "missing: " + text);
			return at;
		}

		[Fact]
		public void LocalBoardShowsThePlayersBestAtItsRank()
		{
			HostRun run = new HostRun();
			string output = run.Play("wait 3\n" + Round(26) + "click CollectButton\nwait 1\nshow\nquit\n");
			Assert.Equal(Defaults("Local Player 26"), Board(output));
			Assert.Contains("Text FacebookPromotionButtonText: Connect", output);

			// The next launch: a one-point round still ranks the saved best; Connect logs in.
			output = run.Play("wait 3\n" + Round(1) + "click CollectButton\nwait 1\nshow\nclick FacebookPromotionButton\nwait 0.07\nshow\nquit\n");
			// The one-point round still shows the saved best of 26, and the board keeps it at the
			// same rank.
			Assert.Contains("Score: 1, Best: 26", output);
			Assert.Equal(Defaults("Local Player 26"), Board(output));
			// Friend registration is printed after the Connect click, so the click started the
			// login.
			Assert.True(At(output, "[JR API] Player's Friends registered!") > At(output, "> click FacebookPromotionButton"));
			Assert.Contains("Text FacebookPromotionButtonText: Invite", output);
		}

		[Fact]
		public void FacebookLoginRegistersAndTheBoardMergesTheServersRows()
		{
			HostRun run = new HostRun();
			// The settings toggle logs in before the round, and wait 0.07 gives the answers frames
			// to arrive before coins are requested.
			string output = run.Play("wait 3\nclick SettingsButton\nclick FacebookToggle\nwait 0.07\nclick RequestCoinsButton\nshow\nclick CloseSettingsButton\n" +
				Round(26) + "click CollectButton\nwait 1\nshow\nclick FacebookPromotionButton\nshow\nquit\n");

			// Profile, player, friends and their registration: each server answer in the next frame.
			Assert.Contains("Name: Alex Rivers, FBID: 100001, PictureURL: https://leaderboard-api.example/picture/100001", output);
			Assert.Contains("Friend 2, id: 100004, name: Kim Lee, picUrl: https://leaderboard-api.example/picture/100004", output);
			Assert.True(At(output, "[JR API] {\"status\":\"ok\",\"friends\":3}") < At(output, "> click RequestCoinsButton"));
			// The request click adds 100 coins. The round brings 14 more, giving 114, and the
			// invite click adds 100 more, giving 214.
			Assert.True(At(output, "Coins: 100, Score: 0") > At(output, "> click RequestCoinsButton"));

			Assert.Contains("[JR API] {\"status\":\"ok\",\"highscore\":26}", output);
			// With one extra server row at 180, the player's 26 drops to 10th.
			Assert.Equal(Defaults("Sam Brooks 180", "Alex Rivers 26"), Board(output));
			int collect = At(output, "> click CollectButton");
			int invite = At(output, "> click FacebookPromotionButton");
			string board = output.Substring(collect, invite - collect);
			// Splitting on a text gives one more piece than it has matches, so 2 here means
			// exactly two rows with photos.
			Assert.Equal(2, board.Split("Image RankPhoto: 1x1").Length - 1);
			// Only the player's own row is highlighted, not every row with an id.
			Assert.Equal(1, board.Split("Image RankBackground").Length - 1);
			Assert.Contains("Image RankBackground: 2x2\nImage RankPhoto: 1x1\nText RankNumber: 10\nText RankName: Alex Rivers", board);
			Assert.Contains("Coins: 114,", board);
			Assert.Contains("Text FacebookPromotionButtonText: Invite", board);
			Assert.Contains("Coins: 214,", output.Substring(invite));

			// The session outlives the launch; the toggle logs out for the next one.
			output = run.Play("wait 3\nclick SettingsButton\nclick FacebookToggle\nquit\n");
			Assert.Contains("Already Logged in.", output);
			Assert.Contains("[JR API] Player's Friends registered!", output);
			output = run.Play("wait 3\nquit\n");
			Assert.Contains("OnInitComplete IsLoggedIn: False", output);
			Assert.DoesNotContain("[FB] Fetching own data...", output);
		}

		[Fact]
		public void FacebookPostScoreNeedsThePublishPermission()
		{
			// The first PostScore runs with only read permission, and the second runs after the
			// publish login.
			string output = new HostRun().Play("wait 3\nclick SettingsButton\nclick FacebookToggle\nwait 0.07\ncall FBShare FBShare.PostScore 7\n" +
				"call FacebookIntegration FacebookIntegration.LoginForPublish\ncall FBShare FBShare.PostScore 26\nquit\n");
			int withRead = At(output, "> call FBShare FBShare.PostScore 7");
			int publish = At(output, "publish_actions");
			Assert.True(publish > withRead);
			// No PostScore result appears between the first call and the publish permission
			// request.
			Assert.DoesNotContain("PostScore Result", output.Substring(withRead, publish - withRead));
			Assert.True(At(output, "PostScore Result: {\"success\":true}") > At(output, "> call FBShare FBShare.PostScore 26"));
		}

		[Fact]
		public void FacebookRequestsWithoutASessionGrantNothing()
		{
			// With no login, both requests fail for lack of a session and coins stay 0.
			string output = new HostRun().Play("wait 3\nclick SettingsButton\nclick RequestCoinsButton\nclick InviteButton\nshow\nquit\n");
			Assert.Contains("Warning: No active session", output);
			Assert.Contains("Error: No active session", output);
			Assert.Contains("Coins: 0,", output);
		}

		[Fact]
		public void GameCenterSignsInReportsTheRoundAndTheToggleIsSaved()
		{
			HostRun run = new HostRun();
			// The round's score is sent and appears on the weekly board.
			string output = run.Play("wait 3\n" + Round(1) + "click HomeButton\nwait 3\nclick HighScoresButton\nclick SettingsButton\nclick GameCenterToggle\nquit\n");
			Assert.Contains("Sign In Ok! [LocalUser: Alias=Local Player, IsAuthenticated=True]", output);
			Assert.Contains("[GameCenter] Score sent!", output);
			Assert.Contains("Leaderboard World Ranking (WEEK): Local Player 1", output);

			// Turned off with one click: the next launch stays signed out until the toggle is on.
			output = run.Play("wait 3\n" + Round(1) + "click HomeButton\nwait 3\nclick SettingsButton\nclick GameCenterToggle\nquit\n");
			// The second launch is not signed in.
			Assert.Contains("[GameCenter] Well Shit: The local user is not signed in.", output);
			// Sign In only succeeds after the toggle click, so the saved off state held.
			Assert.True(At(output, "Sign In Ok!") > At(output, "> click GameCenterToggle"));
		}

		[Fact]
		public void ShareSendsTheMessageAndTheRoundsScreenshot()
		{
			// The six-jump round gets past the continue offer, so the end screen's screenshot
			// exists when Share is clicked.
			string output = new HostRun().Play("wait 3\n" + Round(6) + "show\nclick ShareButton\nquit\n");
			Assert.Contains("Image ScreenshotImage: 1080x1920", output);
			Assert.Contains("Share: \"New score on #jumpyrope! http://www.game-studio.example\" with image 1080x1920", output);
		}
	}
}
