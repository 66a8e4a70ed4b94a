// The start: builds and starts the game, then reads a person's commands, one a line, from standard
// input until its end or until the game quits. PlayerPrefs are saved at the end, as the engine does.
using System;
using UnityEngine;

Game game = Game.Start(args);
string line;
while (!game.quit && (line = Console.ReadLine()) != null)
{
    try { game.RunAndHear(line); }
    catch (Exception e) { Console.WriteLine("error: " + e); }
}
PlayerPrefs.Save();
