using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tools scene (arena tester, mesh tools, effects, serialization demo, captures) through the
	/// host, and the daily reward rules.
	/// </summary>
	public class ToolsTests
	{
		static string Tools(HostRun run, string commands)
		{
			return run.Play("scene tools\nwait 0.2\n" + commands + "quit\n");
		}

		static int[] PngSize(string path)
		{
			byte[] data = File.ReadAllBytes(path);
			Assert.Equal(0x89, data[0]);
			Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(data, 12, 4));
			return new int[] { BigEndian(data, 16), BigEndian(data, 20) };
		}

		static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}

		static float Number(string output, string pattern)
		{
			Match match = Regex.Match(output, pattern);
			Assert.True(match.Success, "no match for " + pattern);
			return float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
		}

		[Fact]
		public void ArenaTesterLoadsTheChosenArenaAndARopeHitStopsPlayAtItsSpeed()
		{
			string output = Tools(new HostRun(), "show\nkey LeftArrow\nclick Load Arena\nshow\nkey S\nwait 2.5\nshow\nkey RightArrow\nshow\n");

			Assert.Contains("GUI: Current Arena: 0", output);
			Assert.Contains("Tester: arena none, actor inactive", output);
			// Left from the first arena wraps to the last, which loads with the actor.
			Assert.Contains("GUI: Current Arena: 2", output);
			Assert.Contains("Tester: arena Arena3(Clone), actor active at (0.0, 0.0, 0.0)", output);
			// Arena 3 starts its rope at 210 + 30; the hit under the feet stops play at that speed.
			Assert.Contains("GUI: Last Rope Speed: 240", output);
			Assert.Contains("ScoreBox: the rope passed", output);
			// Right from the last arena wraps to the first.
			Assert.Contains("GUI: Current Arena: 0", output.Substring(output.LastIndexOf("> show")));
		}

		[Fact]
		public void MeshToolsChangeTheMeshesColoursAndWriteTheAOTexture()
		{
			HostRun run = new HostRun();
			string output = Tools(run,
				"call BakeCube MeshTools.BakeVertexAmbienOcclusion 16 0 2 1 true false false true\n" +
				"call BakeGroup MeshTools.BakeVertexAmbienOcclusion 16 0 2 1 true false false true\n" +
				"call CopyCube MeshTools.DeepCopyObject\n" +
				"call ColoredCube MeshTools.ClearVertexColors true true true false\n" +
				"call MergeGroup MeshTools.MergeMeshes\n" +
				"call AOCube AmbientOcclusion.BakeAO 32 1\n" +
				"show\n");

			// MeshCombine merged its two cubes on Awake and hid them.
			Assert.Contains("Mesh CombineCube1 (inactive): Cube, 24 vertices, no colours, static", output);
			Assert.Contains("Mesh Baked GameObject: new_mesh_, 48 vertices, no colours, static", output);
			// Vertex AO: the wall beside the cube darkens some vertices, the open ones stay at 1.
			Assert.True(Number(output, @"Mesh BakeCube: Cube, 24 vertices, colour [^,]+,[^,]+,[^,]+,[^,]+, alpha ([0-9.]+) to 1\.00") < 0.9f);
			// A group's child casts from where it stands, beside the wall, not from the group's place above.
			Assert.True(Number(output, @"Mesh BakeChild: Cube, 24 vertices, colour [^,]+,[^,]+,[^,]+,[^,]+, alpha ([0-9.]+) to ") < 0.9f);
			Assert.Contains("Mesh CopyCube(Clone): Cube_copy, 24 vertices, colour RGBA(0.200, 0.400, 0.600, 0.500)", output);
			Assert.Contains("Mesh ColoredCube: Cube, 24 vertices, colour RGBA(1.000, 1.000, 1.000, 0.500), alpha 0.50 to 0.50", output);
			Assert.Contains("Mesh MergeCube1 (inactive): Cube, 24 vertices, no colours", output);
			Assert.Contains("Mesh Baked GameObject: new_mesh_, 48 vertices, no colours\n", output.Replace("\r", ""));
			Assert.Contains("Mesh AOCube: Cube, 24 vertices, colour RGBA(0.000, 0.000, 0.000,", output);
			// Its rays start from its own vertices at x 46: the ground under it occludes, the tester's
			// rope at the origin does not.
			Assert.Contains("Hit: Ground", output);
			Assert.DoesNotContain("Hit: RopeSegment", output);
			Assert.Contains("Bake complete..", output);
			Assert.Equal(new int[] { 512, 512 }, PngSize(Path.Combine(run.DataFolder, "aoTexture.png")));
		}

		[Fact]
		public void AlienHuntsTheHandedInPreysWithItsBeamFadingInAndOut()
		{
			string output = Tools(new HostRun(), "wait 4.5\nshow\nwait 1.6\nshow\nwait 3.2\nshow\n");

			// Two seconds in, the ship flies at 5 a second to the first prey (x -3) and beams it.
			Assert.Contains("start light beam", output);
			Assert.Matches(@"Alien AlienShip: at \(-2\.8, 6\.0, 30\.0\), rotation \([^)]+\), beam alpha (0\.[5-9]\d|1\.00)", output);
			Assert.Contains("Wob wob wob wob", output);
			Assert.Matches(@"Alien AlienShip: at \(-2\.8, 6\.0, 30\.0\), rotation \([^)]+\), beam alpha 0\.0\d", output);
			// Then on to the second prey (x 3).
			Assert.Matches(@"Alien AlienShip: at \(2\.8, 6\.0, 30\.0\), rotation \([^)]+\), beam alpha (0\.[5-9]\d|1\.00)", output);
			Assert.DoesNotMatch(@"Alien AlienShip: [^\n]*rotation \(0\.0, 0\.0, 0\.0\)", output);
			Assert.Matches(@"Prey Prey1: JumpVelocity -(0\.9\d|1\.00)", output);
		}

		[Fact]
		public void EffectsAnimateAndRaiseTheirEvents()
		{
			string output = Tools(new HostRun(),
				"show\ntap 900 960\ncall Fireworks ParticleSystemController.PlayParticleSytem\n" +
				"call FloatText UIFloatingTextMessage.AnimateFloatingText Hello\ncall BounceText BounceTextPlayer.Play\n" +
				"call Countdown Countdown.StartCountDown 2\nwait 0.5\nshow\nwait 2\nshow\n");

			Assert.Contains("Object FullScreenQuad: at (0.0, -44.0, 76.6), rotation (30.0, 0.0, 0.0), scale (5.9, 10.2, 1.0)", output);
			Assert.Contains("Gradient GradientMesh: _MinPos (-0.5, -0.5, -0.5), _MaxPos (0.5, 0.5, 0.5)", output);
			Assert.Contains("Global gradient: _WorldMinPos (0.0, -1.0, 0.0), _WorldMaxPos (0.0, 10.0, 0.0)", output);
			Assert.Contains("PixelBoy Camera: 720 x 1280", output);
			Assert.Contains("Ring CharacterRing: Character1(Clone) at (0.0, 0.0, 5.0), Character2(Clone) at (5.0, 0.0, 0.0), Character3(Clone) at (-0.0, 0.0, -5.0), Character4(Clone) at (-5.0, 0.0, 0.0)", output);
			Assert.Matches(@"Object FloatingCrate: at \(-6\.0, 2\.[1-9]", output);
			// The tap's ray lands on the ground, where the particles play.
			Assert.Contains("Particles TouchBurst: playing at (1.9, 0.0, 0.4)", output);
			Assert.Contains("Audio: firework", output);
			Assert.Contains("Particles Fireworks: playing", output);
			Assert.Matches(@"Text animation FloatText: ""Hello"" at \(0\.0, [1-9]\d\.\d, 0\.0\), scale \(1\.0, 1\.0, 1\.0\), alpha 0\.[1-8]", output);
			Assert.Matches(@"Text animation BounceText: ""Bounce!"" at \(0\.0, 0\.0, 0\.0\), scale \(1\.[2-5]", output);
			Assert.Contains("Text Countdown: 2", output);
			Assert.Contains("Audio: beep", output);
			Assert.Contains("Countdown: ended", output);

			// At the end: the fireworks are gone, the texts back in place, the float text hidden.
			string last = output.Substring(output.LastIndexOf("> show"));
			Assert.DoesNotContain("Fireworks", last);
			Assert.Contains("Text animation FloatText: \"Hello\" at (0.0, 0.0, 0.0), scale (1.0, 1.0, 1.0), alpha 0.00", last);
			Assert.Contains("Text animation BounceText: \"Bounce!\" at (0.0, 0.0, 0.0), scale (1.0, 1.0, 1.0)", last);
			Assert.DoesNotContain("Text Countdown", last);
		}

		[Fact]
		public void DemoSavesAndLoadsAndEachCaptureWritesAPngOfItsSize()
		{
			HostRun run = new HostRun();
			string output = Tools(run,
				"click Load Data\nclick Save Data Binary\nclick Load Data\n" +
				"call Capture ScreenCaptureRunner.Capture AppCapture_Sync\ncall Capture ScreenCaptureRunner.Capture AppCapture_Async\n" +
				"call Capture ScreenCaptureRunner.Capture ReadPixels_Sync\ncall Capture ScreenCaptureRunner.Capture ReadPixels_Async\n" +
				"call Capture ScreenCaptureRunner.Capture RenderToTexture_Sync\ncall Capture ScreenCaptureRunner.Capture RenderToTexture_Async\n" +
				"wait 0.2\nkey P\nwait 0.2\nkey LeftAlt P\nwait 0.2\n");

			// Loading before any save fails; after the save it reads the same data back.
			Assert.Contains("Something went to shitland", output);
			Assert.Contains("Data to Save: [DataFile: Number=10.2, Decimal=123.123123, IsTrue=False]", output);
			Assert.Contains("Data loaded: [DataFile: Number=10.2, Decimal=123.123123, IsTrue=False]", output);
			Assert.True(File.Exists(Path.Combine(run.DataFolder, "data.bin")));

			foreach (string method in new string[] { "AppCapture_Sync", "AppCapture_Async", "ReadPixels_Sync", "ReadPixels_Async", "RenderToTexture_Sync", "RenderToTexture_Async" })
			{
				Assert.Equal(new int[] { 1080, 1920 }, PngSize(Path.Combine(run.DataFolder, "capture-" + method + ".png")));
			}
			// The key alone takes none; with its modifier, one store screenshot an iOS size and orientation.
			Assert.DoesNotContain("Taking Screenshot", output.Substring(0, output.IndexOf("> key LeftAlt P")));
			Assert.Contains("Taking Screenshot 3/3", output);
			Assert.Equal(new int[] { 750, 1334 }, PngSize(Path.Combine(run.DataFolder, "Screenshots\\Phone_750_1334_1.png")));
			Assert.Equal(new int[] { 1334, 750 }, PngSize(Path.Combine(run.DataFolder, "Screenshots\\Phone_1334_750_1.png")));
			Assert.Equal(new int[] { 768, 1024 }, PngSize(Path.Combine(run.DataFolder, "Screenshots\\Tablet_768_1024_1.png")));
			Assert.Equal(3, Directory.GetFiles(run.DataFolder, "Screenshots*").Length);
		}

		[Fact]
		public void DailyRewardWindowAndStreakAmounts()
		{
			// A reward only after more than 24 whole hours; more than 48 breaks the streak.
			Assert.Equal(0, new DailyRewards(DateTime.Now.AddHours(-10), 1).HasReward());
			Assert.Equal(0, new DailyRewards(DateTime.Now.AddHours(-24.9), 1).HasReward());
			Assert.Equal(1, new DailyRewards(DateTime.Now.AddHours(-25.5), 1).HasReward());
			Assert.Equal(1, new DailyRewards(DateTime.Now.AddHours(-48.9), 1).HasReward());
			Assert.Equal(-1, new DailyRewards(DateTime.Now.AddHours(-49.5), 1).HasReward());

			int[] amounts = { 0, 10, 50, 100, 150, 200, 250, 500 };
			for (int days = 0; days < amounts.Length; days++)
			{
				Assert.Equal(amounts[days], new DailyRewards(DateTime.Now, days).GetRewardAmount());
			}
			// Capped at a week; a negative streak gives nothing.
			Assert.Equal(500, new DailyRewards(DateTime.Now, 30).GetRewardAmount());
			Assert.Equal(0, new DailyRewards(DateTime.Now, -1).GetRewardAmount());
		}
	}
}
