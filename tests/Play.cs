using System.Linq;
using Xunit;

// the engine's state is static
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	// a freshly loaded menu, then one step a line: the lines that the steps return
	public static string[] Steps(params string[] lines) {
		// Load resets the static engine, so every test starts in the menu.
		Game.Load();
		return lines.Select(Game.Step).ToArray();
	}
}
