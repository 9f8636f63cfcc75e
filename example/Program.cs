using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the first scene, runs the frame loop in real time and turns typed
/// lines (key, hold, release, click, rclick, drag, press, type, wait, look) into input.
/// </summary>
public static class Program
{
	/// <summary>The shown UI buttons' actions, by button name, as the scene wires them.</summary>
	public static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();
	/// <summary>What typing into the scene's IP field does.</summary>
	public static Action<string> Typed;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static long due;

	public static void Main(string[] args)
	{
		if (args.Length == 0 || (args[0] != "table" && args[0] != "game"))
		{
			Console.WriteLine("usage: example table [red] | example game");
			return;
		}
		Start(args);
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		Queue<Action> steps = new Queue<Action>();
		while (steps.Count > 0 || !lines.IsCompleted)
		{
			if (steps.Count == 0 && lines.TryTake(out string line))
				Expand(line).ForEach(steps.Enqueue);
			Frame(steps.Count > 0 ? steps.Dequeue() : null);
		}
	}

	/// <summary>Starts afresh with the scenes of `table [red]` or `game`.</summary>
	public static void Start(params string[] args)
	{
		Engine.Reset();
		Buttons.Clear();
		Scenes.Register(args.Length > 1 && args[1] == "red");
		Engine.LoadScene(args[0] == "game" ? "Game" : "Join");
		// As in Unity, the scripts' Start runs in a first frame, before any input.
		Engine.Step();
	}

	/// <summary>Runs one command to its end, a frame for each of its steps.</summary>
	public static void Run(string line) => Expand(line).ForEach(Frame);

	static void Frame(Action step)
	{
		long now = clock.ElapsedMilliseconds;
		if (due > now)
			Thread.Sleep((int)(due - now));
		due = Math.Max(now, due) + (long)(Time.deltaTime * 1000);
		try
		{
			step?.Invoke();
		}
		catch (Exception e)
		{
			Console.WriteLine("command failed: " + e.Message);
		}
		Engine.Step();
	}

	static List<Action> Expand(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		List<Action> steps = new List<Action>();
		if (w.Length == 0)
			return steps;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "key":
				steps.Add(() => Input.SetKey(Key(w[1]), true));
				steps.Add(() => Input.SetKey(Key(w[1]), false));
				break;
			case "hold":
			case "release":
				steps.Add(() => Input.SetKey(Key(w[1]), w[0] == "hold"));
				break;
			case "click":
			case "rclick":
				int button = w[0] == "click" ? 0 : 1;
				steps.Add(() =>
				{
					Input.mousePosition = Point(w, 1);
					Input.SetMouseButton(button, true);
				});
				steps.Add(() => Input.SetMouseButton(button, false));
				break;
			case "drag":
				// Pressed at the start, ten frames on the way, ten held at the end, then released.
				Vector3 from = default, to = default;
				steps.Add(() =>
				{
					from = Input.mousePosition = Point(w, 1);
					to = Point(w, float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 3 : 2);
					Input.SetMouseButton(0, true);
				});
				for (int i = 1; i <= 20; i++)
				{
					float f = Math.Min(i / 10f, 1);
					steps.Add(() => Input.mousePosition = from + (to - from) * f);
				}
				steps.Add(() => Input.SetMouseButton(0, false));
				break;
			case "press":
				steps.Add(() =>
				{
					GameObject shown = GameObject.Find(rest);
					if (shown != null && shown.activeInHierarchy && Buttons.TryGetValue(rest, out Action press))
						press();
					else
						Console.WriteLine("no shown button " + rest);
				});
				break;
			case "type":
				steps.Add(() => Typed?.Invoke(rest));
				break;
			case "wait":
				steps.AddRange(Enumerable.Repeat<Action>(null, (int)(float.Parse(w[1], CultureInfo.InvariantCulture) / Time.deltaTime)));
				break;
			case "look":
				steps.Add(Look);
				break;
			default:
				steps.Add(() => Console.WriteLine("unknown command: " + line));
				break;
		}
		return steps;
	}

	static KeyCode Key(string name) => Enum.Parse<KeyCode>(name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name, true);

	/// <summary>Screen pixels "X Y", or an object's name meaning its screen point.</summary>
	static Vector3 Point(string[] w, int i)
	{
		if (float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
			return new Vector3(x, float.Parse(w[i + 1], CultureInfo.InvariantCulture), 0);
		GameObject target = GameObject.Find(w[i]) ?? throw new ArgumentException("nothing is named " + w[i]);
		return Camera.main.WorldToScreenPoint(target.transform.position);
	}

	static void Look()
	{
		Camera camera = Camera.main;
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			string line = o.name + " [" + o.tag + "] at " + o.transform.position;
			if (camera != null)
			{
				Vector3 p = camera.WorldToScreenPoint(o.transform.position);
				line += $" screen ({p.x:F0}, {p.y:F0})";
			}
			if (o.GetComponent<Text>() is Text text)
				line += " text \"" + text.text + "\"";
			if (o.GetComponent<InputField>() is InputField field)
				line += " text \"" + field.text + "\"";
			if (o.GetComponent<Image>()?.sprite is Sprite sprite)
				line += " sprite " + sprite.name;
			if (o.GetComponent<Renderer>()?.material is Material material)
				line += " material " + material.name;
			Console.WriteLine(line);
		}
	}
}
