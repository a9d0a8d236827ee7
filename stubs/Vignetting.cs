// Stand-in for the engine's Vignetting image effect on the camera, which the mode scripts switch
// on while paused: a renderer effect, so it draws nothing and only keeps its setting.
using UnityEngine;

public class Vignetting : MonoBehaviour {
	public float chromaticAberration;
}
