using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the host as a player would: a fresh process a run, a command script, a data folder.
	/// </summary>
	public class HostRun
	{
		public string DataFolder;

		public HostRun()
		{
			DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
		}

		public string Play(string commands)
		{
			string script = Path.Combine(DataFolder, "commands.txt");
			File.WriteAllText(script, commands);
			string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
			ProcessStartInfo info = new ProcessStartInfo("dotnet");
			info.ArgumentList.Add(host);
			info.ArgumentList.Add(script);
			info.ArgumentList.Add("--data");
			info.ArgumentList.Add(DataFolder);
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.WorkingDirectory = AppContext.BaseDirectory;
			using (Process process = Process.Start(info))
			{
				System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				if (!process.WaitForExit(120000))
				{
					process.Kill();
				}
				return output + error.Result;
			}
		}

		/// <summary>The output from the echo of a command on.</summary>
		public static string After(string output, string command)
		{
			int at = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
			Assert.True(at >= 0, "no command " + command);
			return output.Substring(at);
		}

		/// <summary>The output from one command's echo up to the next echo of another.</summary>
		public static string Between(string output, string from, string to)
		{
			string rest = After(output, from);
			int end = rest.IndexOf("> " + to + "\n", 1, StringComparison.Ordinal);
			return end < 0 ? rest : rest.Substring(0, end);
		}

		/// <summary>The output before a command's echo.</summary>
		public static string Before(string output, string command)
		{
			return output.Substring(0, output.Length - After(output, command).Length);
		}
	}
}
