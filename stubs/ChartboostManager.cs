// Stand-in for the Chartboost ad network's manager, which Ad finds on "ChartboostActuManager":
// Show prints that an ad shows; in its next frame it tells the "Ad" object how the ad ended:
// BackToShow(true) when the back key (Escape) is down in that frame, else BackToShow(false),
// the ad closed.
using UnityEngine;

public class ChartboostManager : MonoBehaviour {
	int shownInFrame = -1;

	public void Show(bool show) {
		System.Console.WriteLine("Chartboost: an ad shows");
		shownInFrame = Engine.frameCount;
	}

	void Update() {
		if(shownInFrame < 0 || shownInFrame == Engine.frameCount) return;
		shownInFrame = -1;
		GameObject.Find("Ad").SendMessage("BackToShow", Input.GetKeyDown(KeyCode.Escape));
	}
}
