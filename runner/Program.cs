// The start: registers the two scenes, loads "StartMenu" and plays the commands read from standard
// input, one a line, as pointer input on the engine stand-in.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>A fresh engine and empty prefs, then the start menu, as on a first launch.</summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene("StartMenu");
	}

	public static void Main()
	{
		Start();
		string line;
		while (!Engine.hasQuit && (line = Console.ReadLine()) != null) Execute(line);
	}

	/// <summary>Plays one command: tap, hold, drag, wait or show.</summary>
	public static void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string[] args = words.Skip(1).ToArray();
		float value;
		switch (words[0])
		{
			case "tap":
				Press(args, 0, 1, 0);
				break;
			case "hold":
				if (Value(args, out value)) Press(args, 1, Frames(value), 0);
				else Console.WriteLine("hold needs NAME SECONDS [N]");
				break;
			case "drag":
				if (Value(args, out value)) Press(args, 1, 10, value);
				else Console.WriteLine("drag needs NAME DX [N]");
				break;
			case "wait":
				if (args.Length == 1 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) Run(Frames(value));
				else Console.WriteLine("wait needs SECONDS");
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>Runs frames, stopping when the game has quit.</summary>
	public static void Run(int frames)
	{
		for (int i = 0; i < frames && !Engine.hasQuit; i++) Engine.Frame();
	}

	static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / Engine.FrameStep)); }

	/// <summary>How many of the last words are numbers, at most two, leaving a word for the name.</summary>
	static int Numbers(string[] args)
	{
		int n = 0;
		float f;
		while (n < 2 && n < args.Length - 1
			&& float.TryParse(args[args.Length - 1 - n], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) n++;
		return n;
	}

	/// <summary>The number after the name: the SECONDS of hold, the DX of drag.</summary>
	static bool Value(string[] args, out float value)
	{
		int n = Numbers(args);
		value = n == 0 ? 0 : float.Parse(args[args.Length - n], CultureInfo.InvariantCulture);
		return n > 0;
	}

	/// <summary>
	/// Presses over the N-th tappable object called NAME, keeps it down for some frames while moving
	/// dx pixels across them, and releases. valueWords is how many numbers the command takes before N.
	/// </summary>
	static void Press(string[] args, int valueWords, int frames, float dx)
	{
		int used = Math.Min(Numbers(args), valueWords + 1);
		int index = used > valueWords ? (int)float.Parse(args[args.Length - 1], CultureInfo.InvariantCulture) : 0;
		string name = string.Join(" ", args.Take(args.Length - used));
		GameObject target = Tappable(name).Skip(index).FirstOrDefault();
		if (target == null)
		{
			Console.WriteLine("nothing to tap: " + name);
			return;
		}
		Vector3 at = Camera.main.WorldToScreenPoint(target.transform.position);
		Vector2 pointer = new Vector2(at.x, at.y);
		for (int i = 0; i < frames && !Engine.hasQuit; i++)
		{
			if (i > 0) pointer.x += dx / (frames - 1);
			Engine.SetPointer(pointer, true);
			Engine.Frame();
		}
		Engine.SetPointer(pointer, false);
		Run(1);
	}

	static GameObject[] Tappable(string name)
	{
		return Engine.Objects.Where(o => o.name == name && o.activeInHierarchy && OnScreen(o)
			&& o.GetComponent<Collider2D>() != null && o.GetComponent<Collider2D>().enabled).ToArray();
	}

	static bool OnScreen(GameObject o)
	{
		Camera cam = Camera.main;
		if (cam == null) return false;
		Vector3 p = cam.WorldToScreenPoint(o.transform.position);
		return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	/// <summary>One line per active object on screen with an enabled renderer.</summary>
	public static void Show()
	{
		foreach (GameObject o in Engine.Objects)
		{
			Renderer r = o.renderer;
			if (!o.activeInHierarchy || r == null || !r.enabled || !OnScreen(o)) continue;
			TextMesh text = o.GetComponent<TextMesh>();
			SpriteRenderer sprite = r as SpriteRenderer;
			if (text != null) Console.WriteLine(o.name + ": " + text.text);
			else if (sprite != null) Console.WriteLine(o.name + ": [" + (sprite.sprite ? sprite.sprite.name : "") + "]");
		}
	}
}
