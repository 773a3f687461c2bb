using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Plays the game as a user does: the start program in its own data folder, with a seed, commands on
// standard input; what it prints comes back.
public sealed class Player : IDisposable
{
    public readonly string data = Directory.CreateTempSubdirectory("block-puzzle-").FullName;

    public string Play(string commands, int seed = 1, string screen = "1080x1920")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), "--data", data, "--seed", seed.ToString(), "--screen", screen })
        {
            start.ArgumentList.Add(arg);
        }
        using Process game = Process.Start(start);
        game.StandardInput.Write(commands.Replace(";", "\n") + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        Xunit.Assert.DoesNotContain("Exception", output);
        return output;
    }

    // The last screen printed after the command: its lines from the scene's name on.
    public static string[] Screen(string output, string command)
    {
        string after = output.Substring(output.LastIndexOf("> " + command));
        return after.Substring(after.IndexOf("== ")).Split('\n').Select(l => l.TrimEnd()).TakeWhile(l => !l.StartsWith(">")).ToArray();
    }

    public static string[] Board(string[] screen)
    {
        return screen.SkipWhile(l => l != "board:").Skip(1).Take(10).ToArray();
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }
}
