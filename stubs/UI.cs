// Stand-in for the Unity engine's UI and event types (UnityEngine.UI.Text and Button,
// UnityEngine.Events.UnityEvent and UnityAction): only the members that the game's scripts
// call. Nothing is drawn; a click is the host calling onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		UnityAction listeners;
		public void AddListener(UnityAction call) { listeners += call; }
		public void Invoke() { if(listeners != null) listeners(); }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = new Color(1, 1, 1);
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent();
	}
}

// Arcade.cs imports these namespaces and calls nothing in them.
namespace UnityEngine.SocialPlatforms { class Unused {} }
namespace UnityEngine.SocialPlatforms.Impl { class Unused {} }
