// Starts the game the way Unity would, then plays the commands read from standard input, one a line:
//   tap NAME                 touch a shown button
//   swipe DX DY SECONDS      a shot: a finger moved up the screen by DX, DY pixels
//   hold X Y SECONDS         the goalie's glove: a finger held at screen pixel X, Y
//   tilt X                   tilt the phone (-1 to 1; steers the skater)
//   wait SECONDS             let the game run
//   show                     print each shown text and button, the open popup and the rink
//   quit                     save and stop (the end of the input does the same)
// The saved state is kept in the folder GAME_DATA names (./data when unset).
using System;
using System.Globalization;
using UnityEngine;

Scene.Build();
Scene.Wait(2);
Console.WriteLine("Started. Screen " + Screen.width + "x" + Screen.height + ".");
string Line;
while ((Line = Console.ReadLine()) != null)
{
	string[] Words = Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (Words.Length == 0 || Words[0].StartsWith("#")) continue;
	Console.WriteLine("> " + Line.Trim());
	float Number(int i) => float.Parse(Words[i], CultureInfo.InvariantCulture);
	try
	{
		switch (Words[0])
		{
			case "tap": if (!Scene.Tap(Words[1])) Console.WriteLine(Words[1] + " is not on the screen"); break;
			case "swipe": Scene.Swipe(Number(1), Number(2), Number(3)); break;
			case "hold": Scene.Hold(Number(1), Number(2), Number(3)); break;
			case "tilt": Input.acceleration = new Vector3(Number(1), 0, 0); break;
			case "wait": Scene.Wait(Number(1)); break;
			case "show": Console.WriteLine(Scene.Show()); break;
			case "quit": PlayerPrefs.Save(); return;
			default: Console.WriteLine("unknown command: " + Words[0]); break;
		}
	}
	catch (Exception Error) when (Error is FormatException || Error is IndexOutOfRangeException)
	{
		Console.WriteLine("usage: tap NAME | swipe DX DY SECONDS | hold X Y SECONDS | tilt X | wait SECONDS | show | quit");
	}
}
PlayerPrefs.Save();
