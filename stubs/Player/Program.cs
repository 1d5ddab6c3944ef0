// Stand-in for Unity's player executable: `dotnet run --project stubs/Player [-- script.txt]`.
// Reads commands from the script file or standard input, one a line, until quit or the end.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GamePlayer player = new GamePlayer(Console.Out);
		player.Start();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!player.Quit && (line = input.ReadLine()) != null) player.Execute(line);
		return 0;
	}
}
