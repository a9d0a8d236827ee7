using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests {
	static void Near(Vector3 expected, Vector3 actual) {
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.y, actual.y, 3);
		Assert.Equal(expected.z, actual.z, 3);
	}

	[Fact]
	public void CalibrationReadsTheHeldPoseAsFlatAndTiltsFromIt() {
		Engine.Reset();
		var classic = new GameObject("Actions").AddComponent<Classic>();
		// Held upright: gravity runs down the screen.
		Input.acceleration = new Vector3(0, -1, 0);
		classic.calibrateAccelerometer();
		Near(new Vector3(0, 0, -1), classic.getAccelerometer(Input.acceleration));
		// The tilt (0.2, 0.1, -0.97) from flat, turned by the held pose (-90 degrees about x).
		Near(new Vector3(0.2f, 0.1f, -0.97f), classic.getAccelerometer(new Vector3(0.2f, -0.97f, -0.1f)));
	}

	[Fact]
	public void BezierEasesFromZeroToOne() {
		Engine.Reset();
		var menu = new GameObject("Actions").AddComponent<Menu>();
		Vector2 p1 = new Vector2(0.02f, 0.83f), p2 = new Vector2(0.03f, 0.96f);
		Assert.Equal(0, menu.bezier(0, p1, p2).y, 5);
		Assert.Equal(1, menu.bezier(1, p1, p2).y, 5);
		float last = 0;
		for(float t = 0.1f; t < 1; t += 0.1f) {
			float y = menu.bezier(t, p1, p2).y;
			Assert.True(y > last && y < 1);
			last = y;
		}
	}
}
