using System;

/// <summary>Heroes Gunner on the engine stand-in: type commands, see the screen.</summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit" || UnityEngine.Application.isQuitting) break;
            Console.WriteLine("> " + line);
            Console.Write(Host.Execute(line));
            if (UnityEngine.Application.isQuitting) break;
        }
    }
}
