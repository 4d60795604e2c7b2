// The start: does the engine's part in a console and plays. Arguments: [package] [level], one-based.
using System;
using UnityEngine;

Scene.Build();
Scene.Start(args.Length > 0 ? int.Parse(args[0]) : 1, args.Length > 1 ? int.Parse(args[1]) : 1);
Engine.Run(1f);
string line;
while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
    Scene.Command(line);
