using System;

static class Program
{
    static void Main(string[] p_args)
    {
        Player.Setup(p_args.Length > 0 ? p_args[0] : "save");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Player.Command(line);
        }
        // The player leaves the game: the device pauses it.
        UnityEngine.StandInHost.Pause(true);
    }
}
