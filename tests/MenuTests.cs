/*
 * Plays the menu through typed steps: hovering scales a button to 1.2, HowTo and Back swap the two
 * pages, Play loads the restaurant and Exit quits. Mouse heights 352, 300 and 248 aim at Play,
 * HowTo and Exit.
 */
using Xunit;

public class MenuTests {
	[Fact]
	public void HoveringAButtonScalesItUpAndLeavingItBringsItBack() {
		var lines = Play.Steps("mouse=400,352", "mouse=400,300");
		Assert.Contains("Play scale 1.20; HowTo scale 1.00", lines[0]);
		Assert.Contains("Play scale 1.00; HowTo scale 1.20", lines[1]);
	}

	[Fact]
	public void HowToShowsHowToPlayAndBackBringsTheMainMenuBack() {
		var lines = Play.Steps("mouse=400,300 click0", "mouse=400,248 click0");
		Assert.EndsWith(": Back scale 1.00", lines[0]);
		// the click on Back does not also press Exit, under it in the main menu
		Assert.EndsWith("Exit scale 1.00", lines[1]);
		Assert.DoesNotContain("Back", lines[1]);
	}

	[Fact]
	public void PlayLoadsTheRestaurant() {
		Assert.StartsWith("Restaurant ", Play.Steps("mouse=400,352 click0")[0]);
	}

	[Fact]
	public void ExitQuits() {
		Assert.EndsWith("\nquit", Play.Steps("mouse=400,248 click0")[0]);
	}
}
