using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player on a fresh or given save folder and runs its commands, as a player types them.
/// </summary>
static class Session
{
    public static string Start(string p_saveFolder = null)
    {
        string folder = p_saveFolder ?? Path.Combine(Path.GetTempPath(), "bloop-test-" + Guid.NewGuid().ToString("N"));
        Player.Setup(folder);
        return folder;
    }

    /// <summary>
    /// Runs each command line and returns what the player printed.
    /// </summary>
    public static string Run(params string[] p_lines)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string line in p_lines)
            {
                Player.Command(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
