// The start: builds the game's scene, then plays it from commands typed one a line until the input
// ends or the game quits. --touch starts it on a touch device.
using System;
using System.Globalization;
using UnityEngine;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
GameScene.Build(Array.IndexOf(args, "--touch") >= 0);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null) {
    Console.Write(Commands.Run(line));
}
