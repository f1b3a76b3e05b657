// The program's start: boots the game on its first scene (args: `-- SceneName`, default BigMap) and runs the typed commands read from stdin.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		HostApp.Boot(Array.Find(args, a => a != "--") ?? "BigMap");
		string line;
		while (!Commands.Quit && (line = Console.ReadLine()) != null)
			Commands.Run(line);
	}
}
