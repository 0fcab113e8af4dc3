// The start: Unity's part as host. It loads the first scene ("Menu") and takes one command a line
// until `quit`, Application.Quit or the end of input.
using System;

public static class Program
{
	public static void Main()
	{
		Host.Start();
		Console.WriteLine("Commands: wait SECONDS, click PATH, drive X Z, send PATH METHOD [ARG], look [PATH], quit");
		string line;
		while (Host.Running && (line = Console.ReadLine()) != null)
			Host.Execute(line);
	}
}
