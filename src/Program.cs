// The start: does the Unity player's part (folders, settings, first scene, frames and the console).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("The engine stand-in is not in the build yet.");
		return 0;
	}
}
