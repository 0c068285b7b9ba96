// The harness every test starts from: empty prefs, a fresh engine and the start menu, as the runner
// starts, with what the game prints captured. A test during which a script reported an error fails.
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
	readonly TextWriter errorConsole = Console.Error;
	readonly StringWriter errors = new StringWriter();

	protected Play()
	{
		Console.SetOut(output);
		Console.SetError(errors);
		PlayerPrefs.DeleteAll();
		Host.Start();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Console.SetError(errorConsole);
		Assert.Equal("", errors.ToString());
	}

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

	protected static T Only<T>() where T : Component
	{
		return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>From the front page to the shop, through level tile N and its details window.</summary>
	protected void OpenShop(int level)
	{
		Do("tap Play", "tap Level Tile(Clone) " + level, "wait 1", "tap Level Play", "wait 1");
	}

	/// <summary>From the front page into the game at that level; the scene is loaded, not yet started.</summary>
	protected void StartLevel(int level)
	{
		OpenShop(level);
		Do("tap Play");
	}

	/// <summary>Runs frames until the condition holds, at most that many seconds.</summary>
	protected static void RunUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Frame();
	}

	/// <summary>
	/// Plays the level as a player who taps every risen enemy and spares the kids, until the condition
	/// holds or the time is up. Returns the number of enemies killed.
	/// </summary>
	protected int TapEnemiesUntil(Func<bool> condition, float seconds)
	{
		int kills = 0;
		for (int i = 0; i < seconds * 60 && !condition(); i++)
		{
			MobInstance enemy = Engine.Objects.Select(o => o.GetComponent<MobInstance>())
				.FirstOrDefault(m => m != null && m.collider2D.enabled && !m.killed && m.type is Enemy);
			if (enemy == null) { Engine.Frame(); continue; }
			Do("tap " + enemy.name);
			if (enemy.killed) kills++;
		}
		return kills;
	}
}
