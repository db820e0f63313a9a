using System;
using System.Diagnostics;
using System.IO;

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
	}
}
