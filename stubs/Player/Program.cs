// Stands in for the engine's player: starts the launcher scene, then reads commands from standard
// input and prints what the screen holds after each. Usage: Player [SAVE_FOLDER]
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var player = new Launcher(args.Length > 0 ? args[0] : "saves");
        player.Wait(1f);
        Console.WriteLine(player.Show());
        Console.WriteLine("commands: wait S | click NAME [N] | choose NAME OPTION | touch down|move|up X Y | swipe X1 Y1 X2 Y2 | tap X Y | show | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            Console.WriteLine("> " + line);
            Console.WriteLine(player.Run(line));
        }
    }
}
