/*
 * Drives the restaurant through Play.Steps: each test presses Play from a fresh menu, then walks,
 * takes the order, taps, drops dishes or waits, and checks the lines Game prints or reads objects
 * and Time directly. Later Game.Step calls carry on the game the earlier steps left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RestaurantTests {
	const string Start = "mouse=400,352 click0";
	/// <summary>
	/// Ten one-frame steps that alternate the buttons, starting with the left.
	/// </summary>
	static readonly string[] Taps = Enumerable.Range(0, 10).Select(tap => "click" + tap % 2).ToArray();

	// press Play, walk to the table, take the order and wait for the three dishes
	static string[] Served(params string[] lines) => Play.Steps(new[] { Start, "40 Vertical=1", "E", "80" }.Concat(lines).ToArray());

	/// <summary>
	/// Cuts the "Player at (x, y, z)" part out of a step's line, ending at the next ';'.
	/// </summary>
	static string Player(string line) => line[line.IndexOf("Player at")..].Split(";")[0];

	static float Panic => GameObject.Find("Panic").GetComponent<tk2dUIProgressBar>().Value;

	[Fact]
	public void ThePlayerWalksOnTheFloor() {
		var lines = Play.Steps(Start, "40 Vertical=1", "10 Horizontal=1");
		// Forty frames of 0.02 s take the player 4 units along z, into the table's trigger box
		// centred at z 5, and ten at Horizontal=1 take it 1 unit along x.
		Assert.Equal("Player at (0.00, 0.69, 4.00)", Player(lines[1]));
		Assert.Equal("Player at (1.00, 0.69, 4.00)", Player(lines[2]));
	}

	[Fact]
	public void TakingTheOrderStacksThreeDishesWhileThePlayerWaits() {
		var lines = Play.Steps(Start, "40 Vertical=1", "2 E", "15 Vertical=1", "80");
		Assert.Contains("TableSign: 3 Items Remaining", lines[1]);
		Assert.Contains("TableSign: 2 Items Remaining", lines[2]);
		Assert.Contains("Player at (0.00, 0.69, 4.00); Panic: 0.00; ItemsHeld: 2; TableSign: 1 Items Remaining", lines[3]);
		Assert.Contains("ItemsHeld: 3; TableSign: 0 Items Remaining", lines[4]);
	}

	[Fact]
	public void TheOrderIsTakenOnlyAtTheTableAndOnlyOnce() {
		var lines = Play.Steps(Start, "E", "40 Vertical=1", "E", "80", "E", "10 Vertical=1");
		Assert.Contains("Player at (0.00, 0.69, 4.00); Panic: 0.00; ItemsHeld: 0; TableSign: 3 Items Remaining", lines[2]);
		Assert.DoesNotContain("4.00)", Player(lines[6]));
	}

	[Fact]
	public void ADroppedDishLeavesTheTrayAndCountsAsDropped() {
		var lines = Served("drop");
		Assert.Contains("ItemsHeld: 2;", lines[4]);
		Assert.Single(Engine.objects, o => o.tag == "PickupObject" && o.transform.parent == GameObject.Find("World").transform);
		var controller = GameObject.Find("Player").GetComponent<PlayerController>();
		Assert.Equal((1, 3), (controller.itemsDropped, controller.itemsCollected));
	}

	[Fact]
	public void TheMouseButtonsLeanOnlyAHeldStackAndThePanicFollowsTheLean() {
		Play.Steps(Start, "30 hold1 Vertical=1");
		Assert.Equal(0, Panic);
		Served("200 hold1");
		float leant = Panic;
		Assert.InRange(leant, 0.9f, 1);
		// The camera's sideways offset equals the panic value: positive for a right-button lean,
		// negative for a left one.
		Assert.Equal(leant, Camera.main.transform.localPosition.x);
		Game.Step("20 hold0");
		Assert.True(Panic < leant - 0.05f);
		Game.Step("200 hold0");
		Assert.InRange(Panic, 0.9f, 1);
		Assert.Equal(-Panic, Camera.main.transform.localPosition.x);
	}

	[Fact]
	public void TenAlternatingTapsGetPastTheSpill() {
		string walked = Served("55 Vertical=1")[4];
		float time = Time.time;
		Assert.Contains("TapMessage: Tap Left Mouse", walked);
		Assert.Equal(Player(walked), Player(Game.Step("10 Vertical=1")));
		// Ten frames are 0.2 s at scale 1, but Time.time moves only 0.04 s, so the spill has set
		// the time scale to 0.2; after the taps the full 0.2 s passes again.
		Assert.Equal(time + 0.04f, Time.time, 3);
		var lines = Taps.Select(Game.Step).ToArray();
		Assert.Contains("TapMessage: Tap Right Mouse", lines[0]);
		Assert.DoesNotContain("TapMessage", lines[9]);
		Assert.Null(GameObject.Find("Spill"));
		time = Time.time;
		Assert.NotEqual(Player(lines[9]), Player(Game.Step("10 Vertical=1")));
		Assert.Equal(time + 0.2f, Time.time, 3);
	}

	[Fact]
	public void ATapOutOfTurnDoesNotCount() {
		string last = Served(Enumerable.Repeat("click0", 10).Prepend("55 Vertical=1").ToArray()).Last();
		Assert.Contains("TapMessage: Tap Right Mouse", last);
		Assert.NotNull(GameObject.Find("Spill"));
	}

	[Fact]
	public void ReachingTheKitchenWithDishesWins() {
		var lines = Served(Taps.Prepend("55 Vertical=1").Append("60 Vertical=1").Append("25").Append("200").ToArray());
		string won = lines[^2];
		Assert.Contains("FinishScreen scale 1.00; Title: | You Win! |; Tips: Tips: $15; Dropped: Items Dropped: 0; Collected: Items Collected: 3; FinalItems: Final Items: 3", won);
		Assert.EndsWith("Win playing; Cheer playing", won);
		// Once the game is won the player stays put, and 200 frames later no riff is playing.
		Assert.Equal(Player(lines[^3]), Player(won));
		Assert.DoesNotContain("Riff", lines[^1]);
	}

	[Fact]
	public void TheKitchenBeforeAnyTableDoesNothing() {
		// Twenty frames at Horizontal=1 put the player at x 2, clear of the spill at x 0, so it
		// walks to the kitchen at z 15 and then steps back to x 0.
		string last = Play.Steps(Start, "20 Horizontal=1", "150 Vertical=1", "20 Horizontal=-1").Last();
		Assert.Contains("Player at (0.00, 0.69, 15.00)", last);
		Assert.DoesNotContain("FinishScreen", last);
	}

	[Fact]
	public void DroppingEveryDishGetsThePlayerFired() {
		string last = Served("drop", "drop", "drop").Last();
		Assert.Contains("Title: | Fired! |; Tips: Tips: $15; Dropped: Items Dropped: 3; Collected: Items Collected: 3; FinalItems: Final Items: 0", last);
		Assert.Contains("Lose playing; Boo playing", last);
	}

	[Fact]
	public void TheFinishScreenPopsIn() {
		var lines = Served("drop", "drop", "drop", "10", "15", "10");
		// The finish screen's scale goes from 0.1 to 1 over 0.5 s: 10 frames, 0.2 s, in give 0.1 +
		// 0.9 × 0.4 = 0.46, and 15 more reach 1.
		Assert.Equal(new[] { "0.10", "0.46", "1.00", "1.00" }, lines.Skip(6).Select(line => line.Split("FinishScreen scale ")[1][..4]));
	}

	[Fact]
	public void ARiffPlaysFromTheFirstFrameAndAnotherFollowsIt() {
		foreach (string line in Play.Steps(Enumerable.Repeat("20", 12).Prepend(Start).ToArray()).Skip(1))
			Assert.Matches("Riff[12] playing", line);
	}

	[Fact]
	public void TheTableIconBobs() {
		Play.Steps(Start);
		var heights = Enumerable.Range(0, 20).Select(step => { Game.Step("10"); return GameObject.Find("TableIcon").transform.position.y; }).ToList();
		Assert.InRange(heights.Min(), 1.74f, 1.77f);
		Assert.InRange(heights.Max(), 2.23f, 2.26f);
	}
}
