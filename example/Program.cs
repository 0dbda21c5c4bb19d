// The start: the host's part and no more. It builds the game's first scene, an object carrying
// InitSDK, runs the engine's frame loop until the game quits or 5 s of game time have passed,
// and the log is printed as it goes.
using UnityEngine;

Host.NewRun();
new GameObject("InitSDK").AddComponent<InitSDK>();
Host.Run(5);
System.Console.WriteLine(Host.HasQuit ? "The application quit." : "The application is running.");
