/*
 * Parses the host's command line into a data folder, a screen size and an optional command file,
 * then hands the command stream and the full data path to HostRunner.Run; exit code 2 means bad
 * arguments or a missing command file, 0 a finished run.
 */
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    /// <summary>
    /// Host [--data DIR] [--screen W H] [COMMANDFILE]; commands come from standard input when no
    /// file is given.
    /// </summary>
    static int Main(string[] args)
    {
        string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "data");
        int width = 1080;
        int height = 1920;
        string commandFile = null;

        try
        {
            // A flag missing its value makes args[++i] run past the end and throw, and a
            // non-numeric size makes int.Parse throw; both land in the catch, which prints the
            // usage line.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dataFolder = args[++i];
                }
                else if (args[i] == "--screen")
                {
                    width = int.Parse(args[++i], CultureInfo.InvariantCulture);
                    height = int.Parse(args[++i], CultureInfo.InvariantCulture);
                }
                else
                {
                    // Any other argument is taken as the command file; when there are several, the
                    // last one wins.
                    commandFile = args[i];
                }
            }
        }
        catch (Exception)
        {
            Console.Error.WriteLine("usage: Host [--data DIR] [--screen W H] [COMMANDFILE]");
            return 2;
        }

        if (commandFile != null && !File.Exists(commandFile))
        {
            Console.Error.WriteLine("no such command file: " + commandFile);
            return 2;
        }

        using (TextReader commands = commandFile != null ? new StreamReader(commandFile) : Console.In)
        {
            HostRunner.Run(commands, Path.GetFullPath(dataFolder), width, height);
        }
        return 0;
    }
}
