// The start: runs frames at a fixed step paced to real time and executes typed commands from standard input between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		const string Usage = "commands: click [PARENT/]NAME | set NAME VALUE | touch X Y | release | drag FROM TO | back | pause SECONDS | wait SECONDS | show | quit";

		/// <summary>
		/// Returns 1 after printing usage for an unknown argument, or for --port without a valid
		/// number; otherwise returns 0 on quit.
		/// </summary>
		public static int Main(string[] _args)
		{
			// The port comes from ALDETOR_SERVER_PORT, or 3117 if that is unset or not a number;
			// --port overrides it.
			int port = int.TryParse(Environment.GetEnvironmentVariable("ALDETOR_SERVER_PORT"), out int p) ? p : 3117;
			bool live = false, mainMenu = false;
			for (int i = 0; i < _args.Length; i++)
			{
				if (_args[i] == "--port" && i + 1 < _args.Length && int.TryParse(_args[i + 1], out port)) i++;
				else if (_args[i] == "--live") live = true;
				else if (_args[i] == "--main-menu") mainMenu = true;
				else { Console.WriteLine("usage: Example [--port N] [--live] [--main-menu]\n" + Usage); return 1; }
			}

			// A background reader thread queues input lines and adds "quit" at end of input, so
			// the loop ends when the input closes; being a background thread, it does not keep the
			// process alive.
			var commands = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) commands.Add(line);
				commands.Add("quit");
			}) { IsBackground = true }.Start();

			Host.Setup(port, live, mainMenu);
			var clock = Stopwatch.StartNew();
			double next = 0;
			float wait = 0;
			while (true)
			{
				// Commands run only while no wait is pending. "wait 1" leaves commands queued for
				// about 30 frames, as each frame subtracts one Step.
				while (wait <= 0 && commands.TryTake(out string line))
					if (!Run(line.Trim(), ref wait)) return 0;
				Engine.Step(Host.Step);
				if (Application.quitRequested) return 0;
				wait -= Host.Step;
				next += Host.Step;
				// next is the simulated time. The loop sleeps for however many milliseconds it is
				// ahead of the clock; when it falls behind, frames run back to back until it
				// catches up.
				int ahead = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
				if (ahead > 0) Thread.Sleep(ahead);
			}
		}

		/// <summary>
		/// Returns false only for quit. numbers is true only if every argument after the command
		/// parses as a float, so "touch 100 200" gives n[1] = 100 and n[2] = 200.
		/// </summary>
		static bool Run(string _line, ref float _wait)
		{
			if (_line.Length == 0) return true;
			Console.WriteLine("> " + _line);
			string[] a = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = new float[a.Length];
			bool numbers = true;
			for (int i = 1; i < a.Length; i++) numbers &= float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
			switch (a[0])
			{
				case "quit": return false;
				case "click" when a.Length == 2:
					if (!Host.Click(a[1])) Console.WriteLine("no active, interactable button named " + a[1]);
					break;
				// set parses only its value itself, because its first argument is a name.
				case "set" when a.Length == 3 && float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
					if (!Host.Set(a[1], value)) Console.WriteLine("no active, interactable slider, toggle or dropdown named " + a[1]);
					break;
				case "touch" when a.Length == 3 && numbers:
					Host.Touch(n[1], n[2]);
					break;
				case "release" when a.Length == 1:
					Host.Release();
					break;
				case "drag" when a.Length == 3:
					if (!Host.Drag(a[1], a[2])) Console.WriteLine("no active object named " + a[1] + " or " + a[2]);
					break;
				case "back" when a.Length == 1:
					Input.PressKey(KeyCode.Escape);
					break;
				case "pause" when a.Length == 2 && numbers:
					Engine.Pause(n[1]);
					break;
				case "wait" when a.Length == 2 && numbers:
					_wait = n[1];
					break;
				case "show" when a.Length == 1:
					foreach (string l in Host.Show()) Console.WriteLine("  " + l);
					break;
				// Unknown commands and wrong argument counts print the usage line.
				default:
					Console.WriteLine(Usage);
					break;
			}
			return true;
		}
	}
}
