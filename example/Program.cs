using System;

/// <summary>
/// dotnet run --project example -- SCENE: builds the scene and runs it on commands from standard
/// input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !Scenes.names.Contains(args[0]))
        {
            Console.Error.WriteLine("usage: example SCENE, SCENE one of " + string.Join(", ", Scenes.names));
            return 2;
        }
        Host host = new Host(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(host.Command(line));
        }
        return 0;
    }
}
