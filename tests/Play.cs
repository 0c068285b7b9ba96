// The harness every test starts from: empty prefs, a fresh engine and the start menu, as the runner
// starts, with what the game prints captured.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	protected Play()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		Host.Start();
	}

	public void Dispose() { Console.SetOut(console); }

	/// <summary>What the game and the stand-ins have printed so far.</summary>
	protected string Output { get { return output.ToString(); } }

	/// <summary>Plays runner commands, one a line.</summary>
	protected void Do(params string[] commands)
	{
		foreach (string c in commands) Host.Execute(c);
	}

	protected static GameObject Find(string name)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	protected static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }

	protected static string SpriteOf(string name) { return ((SpriteRenderer)Find(name).renderer).sprite.name; }
}
