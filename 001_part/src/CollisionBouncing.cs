using UnityEngine;

/// <summary>
/// Tells the mode scripts whether the ball is touching the paddle right now.
/// </summary>
public class CollisionBouncing : MonoBehaviour {

	public bool collision = false;//whether the ball touches the paddle ("SmallerBlock")

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.name == "SmallerBlock")
			collision = true;
	}

	void OnCollisionExit2D(Collision2D col)
	{
		if(col.gameObject.name == "SmallerBlock")
			collision = false;
	}
}
