/*
 * Sends each text to Unity's log and, while the console is on, also to an on-screen Console
 * object. That object shows the last ten lines. CreateConsole builds the object before it turns
 * UseConsole on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public static class DebugLogger
	{
		private const int ConsoleLines = 10;
		private static readonly List<string> Lines = new List<string>();
		private static GameObject _console;

		public static bool UseConsole;

		public static void Log(string text)
		{
			Debug.Log(text);
			if (UseConsole)
			{
				// The on-screen console shows the last lines logged since it was created.
				Lines.Add(text);
				// The eleventh line pushes out the oldest, so at most ten are kept.
				if (Lines.Count > ConsoleLines)
				{
					Lines.RemoveAt(0);
				}
				_console.GetComponent<tk2dTextMesh>().text = string.Join("\n", Lines);
			}
		}

		public static void CreateConsole()
		{
			// A new console starts empty and does not show lines from an earlier one.
			Lines.Clear();
			_console = new GameObject("Console");
			_console.AddComponent<tk2dTextMesh>();
			UseConsole = true;
		}

		public static void RemoveConsole()
		{
			Object.Destroy(_console);
			_console = null;
			UseConsole = false;
		}
	}
}
