// Starts the game and reads the player's commands from standard input, one a line, until its end.
using System;
using System.Globalization;
using UnityEngine;

// Scene.Build is called once, before any command is read.
Scene.Build();
string line;
// The loop stops at end of input, when ReadLine returns null, or once a command has set
// Engine.quit. The flag is checked before the next line is read.
while (!Engine.quit && (line = Console.ReadLine()) != null) {
	// The limit of 2 keeps everything after the first space as one argument, so "tap 1 2" gives
	// w[1] = "1 2". An empty line gives only w[0] = "".
	string[] w = line.Trim().Split(' ', 2);
	try {
		switch (w[0]) {
			case "tap":
				string[] xy = w[1].Split(' ');
				// The invariant culture makes "4.3" parse as 4.3 on any machine.
				Scene.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "press":
				if (!Scene.Press(w[1])) Console.WriteLine("no button " + w[1]);
				break;
			case "key":
				Scene.Key(Enum.Parse<KeyCode>(w[1]));
				break;
			case "wait":
				Engine.Frames(int.Parse(w[1]));
				break;
			case "show":
				Console.Write(Scene.Show());
				break;
			case "":
				break;
			default:
				Console.WriteLine("commands: tap X Y | press NAME | key NAME | wait N | show");
				break;
		}
	}
	catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException) {
		Console.WriteLine("commands: tap X Y | press NAME | key NAME | wait N | show");
	}
}
