// The start (example/): the host's part that Unity's player and editor play for the game in src/. See README.md.
using System;

/// <summary>
/// The start: builds the game's scenes in code and drives them frame by frame, one typed command a
/// line from standard input (tap NAME, click X Y, key Escape, wait SECONDS, pause, show, quit).
/// </summary>
public static class Program
{
    public static void Main()
    {
        var game = new Game(Console.Out);
        game.Start();
        string line;
        while ((line = Console.ReadLine()) != null && game.Execute(line))
        {
        }
    }
}
