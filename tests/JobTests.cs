/*
 * Drives the game through Program.Run as a user would, then checks the starter's fields and the
 * text from show. Each test instance calls Program.Build to reset the static Scene and Input, so
 * the tests run one at a time. Click presses and releases the left button within one frame. Place
 * holds LeftControl and drags from (x, y) to (x + dx, y) over two frames. At the starting view,
 * pixel (x, y) places a body at x - 400, y - 300.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	starter st = Program.Build();

	static string Do(params string[] lines) => string.Concat(lines.Select(Program.Run));
	static string Click(int x, int y) => Do($"move {x} {y}", "down 0", "up 0", "frames 1", "show");
	static void Place(int x, int y, int dx = 0) =>
		Do("hold LeftControl", $"move {x} {y}", "down 0", "frames 1", $"move {x + dx} {y}", "up 0", "frames 1", "release LeftControl");
	bodycontroller[] Bodies() => st.bodyList.Select(g => g.GetComponent<bodycontroller>()).ToArray();
	bodycontroller Body(int i) => Bodies()[i];

	[Fact]
	public void Generate() {
		// This turns collisions off, so merging cannot lower the counts.
		Click(100, 500);
		Assert.Contains("Body count: 100\n", Click(745, 560));
		foreach (bodycontroller b in Bodies()) {
			Assert.True(Math.Abs(b.x) <= 250 && Math.Abs(b.y) <= 250 && Math.Abs(b.vx) <= 50 && Math.Abs(b.vy) <= 50);
			Assert.Equal(Mathf.Log10(b.mass) + 0.5f, b.transform.localScale.x);
			Assert.Equal(Mathf.Log10(b.mass) / 7, b.renderer.material.color.r);
		}
		Assert.Contains("Body count: 200\n", Click(745, 560));
	}

	[Fact]
	public void GenerateDisc() {
		Assert.Contains("Body count: 1224\n", Click(745, 535));
		Assert.All(Bodies(), b => Assert.True(b.x * b.x + b.y * b.y < 100.1 * 100.1 && b.mass >= 1000 && b.mass <= 1001));
		Do("frames 1");
		// One frame with collisions on merges some of the packed disc bodies.
		Assert.True(st.bodyNumber < 1224);
	}

	[Fact]
	public void Clear() {
		Click(745, 560);
		Do("frames 2");
		Click(745, 585);
		Assert.Contains("Time since: 0\nBody count: 0\n", Click(745, 585));
		Assert.Single(Scene.objects);
	}

	[Fact]
	public void BodiesAttractAndTimeRunsOnlyWithThem() {
		// With LeftControl held, the wheel changes the power of the placed mass instead of
		// zooming.
		Do("hold LeftControl", "scroll -1", "frames 3");
		Assert.Equal(0, st.timesince);
		Place(300, 300);
		Place(500, 300);
		double time = st.timesince;
		Do("frames 10");
		Assert.True(Body(0).x > -100 && Body(1).x < 100);
		// Ten frames add 0.1, so time advances by 0.01 per frame by default.
		Assert.Equal(time + 0.1, st.timesince, 6);
	}

	[Fact]
	public void CollisionsMergeUnlessToggledOff() {
		Do("hold LeftControl", "scroll 1", "frames 1");
		Place(400, 300);
		Do("hold LeftControl", "scroll -1", "frames 1");
		// The second body is dragged 10 pixels right, so its vx is 10 while the first is at rest.
		Place(400, 300, 10);
		double mass = Body(0).mass + Body(1).mass, momentum = Body(1).mass * 10;
		Assert.Contains("Body count: 1\n", Do("frames 1", "show"));
		Assert.Equal(mass, Body(0).mass, 3);
		// Merging keeps momentum: m1 * 0 + m2 * 10 = (m1 + m2) * vx.
		Assert.Equal(momentum, Body(0).mass * Body(0).vx, 3);
		Assert.Equal(Mathf.Log10(Body(0).mass) / 7, Body(0).renderer.material.color.r);
		Assert.Contains("Collisions on/off: off", Click(100, 500));
		Place(600, 300);
		Place(600, 300, 10);
		Assert.Contains("Body count: 3\n", Do("frames 3", "show"));
		Assert.Contains("Collisions on/off: on", Click(100, 500));
	}

	[Fact]
	public void DtSlider() {
		Place(400, 300, 10);
		Assert.Contains("dt:0.005\n", Do("move 102 515", "down 0", "frames 1", "up 0", "frames 1", "show"));
		double time = st.timesince;
		Do("move 2 515", "down 0", "frames 1", "up 0");
		// Update runs before OnGUI in each frame, so the frame of this press still uses dt 0.005;
		// after it, bodies stop moving.
		Assert.Equal(time + 0.005, st.timesince, 6);
		double x = Body(0).x;
		Do("frames 2");
		Assert.Equal(x, Body(0).x);
	}

	[Fact]
	public void CtrlDragPlacesABodyAtTheChosenPower() {
		Assert.Contains("pow of init mass: 7\n", Do("hold LeftControl", "scroll -1", "frames 1", "show"));
		// Pixels (500, 400) and (530, 360) map to world (100, 100) and (130, 60), the ends of the
		// drag line.
		Assert.Contains("line 100 0 100 to 130 0 60\n", Do("scroll 1", "move 500 400", "down 0", "frames 1", "move 530 360", "frames 1", "show"));
		Assert.Contains("line 0 0 0 to 0 0 0\n", Do("up 0", "frames 1", "show"));
		// The drag of (30, -40) pixels becomes the velocity.
		Assert.True(Body(0).x == 100 && Body(0).y == 100 && Body(0).vx == 30 && Body(0).vy == -40 && (int)Body(0).mass == 10);
		Do("release LeftControl", "down 0", "up 0", "frames 1");
		Assert.Equal(1, st.bodyNumber);
	}

	[Fact]
	public void ShiftClickDeletesTheBodyUnderTheMouse() {
		Click(745, 535);
		Click(100, 500);
		Place(700, 100);
		int count = st.bodyNumber;
		Do("hold LeftShift");
		Click(5, 5);
		// Pixel (5, 5) hits no body, so nothing is deleted.
		Assert.Equal(count, st.bodyNumber);
		Click(700, 100);
		Assert.Equal(count - 1, st.bodyNumber);
		Click(745, 585);
		Place(700, 100);
		Do("frames 2");
		Assert.Contains("Time since: 0\nBody count: 0\n", Click(700, 100));
	}

	[Fact]
	public void RightDragPansAndWheelZooms() {
		// A right-drag of (50, 20) pixels moves the camera by (-50, -20), and scroll 1 halves the
		// size from 300 to 150.
		Assert.Contains("camera -50 20 -20 size 150\n", Do("move 400 300", "down 1", "frames 1", "move 450 320", "frames 1", "up 1", "scroll 1", "frames 1", "show"));
		Place(600, 300);
		// At size 150 a pixel is 0.5 units: -50 + (600 - 400) * 0.5 = 50, and -20 + 0 = -20.
		Assert.True(Body(0).x == 50 && Body(0).y == -20);
	}

	[Fact]
	public void BadCommandsSaySo() {
		Assert.Equal("unknown command: jump\nbad number or key: frames x\nbad number or key: hold Alt\n", Do("jump", "frames x", "hold Alt"));
	}
}
