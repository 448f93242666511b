// The shortest host for the game's first scene: the launcher scene holds one GameObject with
// GameLauncher; one frame runs and the scene it loaded is printed.
using UnityEngine;
using UnityEngine.SceneManagement;

var launcher = new GameObject("Launcher", typeof(GameLauncher));
Engine.Tick(1f / 60f);
System.Console.WriteLine(SceneManager.GetActiveScene().name);
