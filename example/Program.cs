// The start's program: boots the game on the stand-ins and plays it from typed commands.
using System;
using System.Globalization;
using pumpkin.display;
using UnityEngine;

/// <summary>
/// Reads one command a line until the input ends: run N, key K, axis NAME VALUE, click NAME,
/// send OBJECT METHOD [ARG], show.
/// </summary>
public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		Scenes.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			if (w[0] == "run" && w.Length == 2)
			{
				EngineHost.Run(int.Parse(w[1]));
			}
			else if (w[0] == "key" && w.Length == 2)
			{
				EngineHost.PressKey(w[1]);
				EngineHost.Frame();
			}
			else if (w[0] == "axis" && w.Length == 3)
			{
				EngineHost.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture));
			}
			else if (w[0] == "click" && w.Length == 2)
			{
				if (UIHost.Click(w[1]))
				{
					EngineHost.Frame();
				}
				else
				{
					Console.WriteLine("no visible clip named " + w[1]);
				}
			}
			else if (w[0] == "send" && (w.Length == 3 || w.Length == 4))
			{
				GameObject target = GameObject.Find(w[1]);
				if (target == null)
				{
					Console.WriteLine("no object named " + w[1]);
				}
				else if (w.Length == 3)
				{
					target.SendMessage(w[2]);
				}
				else
				{
					target.SendMessage(w[2], w[3]);
				}
			}
			else if (w[0] == "show" && w.Length == 1)
			{
				Console.Write(UIHost.Show().TrimEnd('\n') + "\n");
			}
			else
			{
				Console.WriteLine("unknown command: " + line.Trim());
			}
		}
	}
}
