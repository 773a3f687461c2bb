using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

// Plays the game as a user does: the start program in its own data folder, with a seed, commands on
// standard input; what it prints comes back.
public sealed class Player : IDisposable
{
    public readonly string data = Directory.CreateTempSubdirectory("block-puzzle-").FullName;

    // What was printed before the first command, then after each command in turn.
    public string[] Play(string commands, int seed = 1, string screen = "1080x1920")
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
        return output.Split("\n> ");
    }

    // A saved game as the game writes it: rows top first ('.' empty, 'B' a blue block, '*' one with
    // a star), and for each slot the index of its shape in the set, or -1.
    public void SaveBoard(string[] rows, params int[] shapes)
    {
        BoardData board = new BoardData { boardGrids = new BoardGridData[10, 10], shapeIds = new ShapeSlotData[3] };
        for (int y = 0; y < 10; y++)
        {
            for (int x = 0; x < 10; x++)
            {
                char cell = rows[9 - y][x];
                if (cell != '.')
                {
                    board.boardGrids[x, y] = new BoardGridData { isFilled = true, isStar = cell == '*', color = Enum_BlockColor.Blue };
                }
            }
        }
        int[] slots = Enumerable.Range(0, 3).Where(slot => shapes[slot] >= 0).ToArray();
        for (int i = 0; i < slots.Length; i++)
        {
            board.shapeIds[i] = new ShapeSlotData { shapeId = shapes[slots[i]], shapeSlotIndex = slots[i], color = Enum_BlockColor.Red };
        }
        Save(board, "BoardData");
    }

    public void Save(BaseSaveData saved, string name)
    {
        using FileStream file = File.Create(Path.Combine(data, name + ".dat"));
        new BinaryFormatter().Serialize(file, saved);
    }

    public T Load<T>(string name)
    {
        using FileStream file = File.OpenRead(Path.Combine(data, name + ".dat"));
        return (T)new BinaryFormatter().Deserialize(file);
    }

    public static string[] Board(string step)
    {
        return Lines(step).SkipWhile(l => l != "board:").Skip(1).Take(10).ToArray();
    }

    // The shape drawn in each slot, its rows joined by '/', or "empty".
    public static string[] Slots(string step)
    {
        return Enumerable.Range(0, 3).Select(slot =>
        {
            string[] lines = Lines(step).SkipWhile(l => !l.StartsWith("slot " + slot + ":")).ToArray();
            return lines[0].EndsWith("empty") ? "empty" : string.Join("/", lines.Skip(1).TakeWhile(l => !l.StartsWith("slot ") && !l.StartsWith("camera")));
        }).ToArray();
    }

    private static string[] Lines(string step)
    {
        return step.Split('\n').Select(l => l.TrimEnd()).ToArray();
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }
}
