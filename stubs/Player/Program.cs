// The host example's entry point: `dotnet run --project stubs/Player [-- --android] [--data DIR]`,
// then commands on standard input, one a line (tap, click, drag, key, wait, show, quit).
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        bool android = Array.IndexOf(args, "--android") >= 0;
        int data = Array.IndexOf(args, "--data");
        string dataDirectory = data >= 0 && data + 1 < args.Length ? args[data + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".witch-defense");
        Game.Setup(dataDirectory, android);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Game.Do(line);
            if (output == null) break;
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}
