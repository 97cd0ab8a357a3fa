using System;

/// <summary>
/// The start: loads the game scene (or, with "inventory", the inventory scene), then reads one
/// command a line from standard input until its end or "quit", printing the screen.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		bool inventory = args.Length > 0 && args[0] == "inventory";
		Func<string, string> execute;
		if (inventory)
		{
			var scene = new InventoryHost();
			execute = scene.Execute;
			Console.Write(scene.Screen());
		}
		else
		{
			var game = new GameHost();
			execute = game.Execute;
			Console.Write(game.Screen());
		}
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.Write(execute(line));
		}
		return 0;
	}
}
