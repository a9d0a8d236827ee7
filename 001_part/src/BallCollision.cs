using UnityEngine;

/// <summary>
/// Same bounce, speed-up and game-over logic as the arcade variant, without coins.
/// </summary>
public class BallCollision : MonoBehaviour {

	//computation variables
	public Vector2 move;//direction of ball
	public Vector2 ballSize;//the size of the ball in world coordinate system (units)
	public Rigidbody2D ball;//reference to the ball (the physics rigidbody component)
	public float ballSpeed = 3;//speed of the ball
	public Camera cam;
	public SpriteRenderer glow;//glow on the bottom to indiate ball bounce
	public float opacity = 0;//the opacity of the glow
	public float downLimit = 0;//the position of the paddle in world coordinates compared to the camera, below here, it's considered gameover
	public float time = 0;//the time when the player lost
	public float sparksLifetime = 0;// lifetime of left bounce spark particles
	public float sparksRightLifetime = 0;// lifetime of right bounce spark particles
	public ParticleSystem sparks;//bounce particle system left
	public ParticleSystem sparksright;//bounce particle system right
	public bool gameover = false; //whether the player has lost
	public GameObject kickSound;//ball kick sound
	public UnityScript.Lang.Array kicks = new UnityScript.Lang.Array();//array of instantiated kicks
	public GameObject kickTemp;//temp reference to instantiated sound kick

	// Use this for initialization
	void Start () {
		ballSize = ball.gameObject.renderer.bounds.size / 2;
		
		ball.gravityScale = 0;
		move = Vector2.one;

		// Here the game-over line sits a full paddle height above the paddle centre.
		downLimit = GameObject.Find("SmallerBlock").transform.position.y + GameObject.Find("SmallerBlock").renderer.bounds.size.y;

		gameover = false;
	}
	
	// Update is called once per frame
	void Update () {

		///////	GLOW CONTROLLER
		if(glow.color.a != opacity)
		{
			//slowly change 
			float alpha = Mathf.Clamp(glow.color.a + (opacity != 0 ? .5f : -0.06f), 0, 1);
			Color c = glow.color;
			c.a = alpha;
			glow.color = c;//sets
		}
		else if(glow.color.a == opacity && opacity == 1)
			opacity = 0;
		//END GLOW CONTROLLER


		//////    BOUCING CONDITIONALS
		ball.transform.Translate(move * Time.deltaTime * ballSpeed);


		//if the ball is above the screen
		if(cam.WorldToScreenPoint(ball.position + ballSize).y > Screen.height)
		{
			if(ball.gravityScale != 1)//disable sound on game over
			{
				if(PlayerPrefs.GetInt("Sound") == 1){
					kicks.Push(Instantiate(kickSound, Vector3.zero, Quaternion.identity) as GameObject);//instantiate ball kick sound
					kickTemp = kicks[kicks.length - 1] as GameObject;
					kickTemp.transform.parent = cam.transform;
					Invoke("RemoveKick", kickSound.GetComponent<AudioSource>().clip.length);
				}
			}

			// Only the y of this point is used; Screen.height as y is the top edge.
			float yBound = cam.ScreenToWorldPoint(Vector3.one * Screen.height).y - ballSize.y;
			
			Vector2 newBallPos = ball.position;
			newBallPos.y = yBound;
			// Clamping back inside keeps the edge test from firing again next frame.
			ball.position = newBallPos;


			move.y *= -1;
			opacity = 1;
		}


		if(cam.WorldToScreenPoint(ball.position + ballSize).x > Screen.width)
		{
			if(ball.gravityScale != 1)//disable sound on game over
			{
				if(PlayerPrefs.GetInt("Sound") == 1){
					kicks.Push(Instantiate(kickSound, Vector3.zero, Quaternion.identity) as GameObject);//instantiate ball kick sound
					kickTemp = kicks[kicks.length - 1] as GameObject;
					kickTemp.transform.parent = cam.transform;
					Invoke("RemoveKick", kickSound.GetComponent<AudioSource>().clip.length);
				}
			}

			// Screen.width as x gives the right edge; y is ignored.
			float xBound = cam.ScreenToWorldPoint(Vector3.one * Screen.width).x - ballSize.x;

			Vector2 newBallPos = ball.position;
			newBallPos.x = xBound;
			ball.position = newBallPos;


			move.x *= -1;
			opacity = 1;
		}

		if(cam.WorldToScreenPoint(ball.position - ballSize).x < 0)
		{
			if(ball.gravityScale != 1)//disable sound on game over
			{
				if(PlayerPrefs.GetInt("Sound") == 1){
					kicks.Push(Instantiate(kickSound, Vector3.zero, Quaternion.identity) as GameObject);//instantiate ball kick sound
					kickTemp = kicks[kicks.length - 1] as GameObject;
					kickTemp.transform.parent = cam.transform;
					Invoke("RemoveKick", kickSound.GetComponent<AudioSource>().clip.length);
				}
			}

			float xBound = cam.ScreenToWorldPoint(Vector3.zero).x + ballSize.x;
			
			Vector2 newBallPos = ball.position;
			newBallPos.x = xBound;
			ball.position = newBallPos;


			move.x *= -1;
			opacity = 1;
		}
		//END CONDITIONALS

		//increase speed
		if(ballSpeed < 4)//increase speed slowly, even slower once above 4
			ballSpeed += Time.deltaTime / 40f;
		else
			ballSpeed += Time.deltaTime / 75f;

		//////    GAME OVER AND FAILING BOUNCE CONDITION
		if(ball.position.y < downLimit - .45f && time == 0)
		{
			gameover = true;						//gameover
			time = Time.timeSinceLevelLoad;		//log time
			ball.gravityScale = 1;					//activate ball gravity
			// The last direction and speed become a physics impulse before move is zeroed.
			ball.AddForce(move * ballSpeed, ForceMode2D.Impulse);//insert movement for gravity force
			move = Vector2.zero;						//disable bounce
		}
		//////    END GAME OVER AND FAILING BOUNCE CONDITION
		
		//// CHECK PARTICLES
		if(sparks.isPlaying)
		{
			sparksLifetime += Time.deltaTime;
			// A 0.05 s cap keeps bounce sparks to a brief flash.
			if(sparksLifetime >= 0.05f)
			{
				sparks.Stop();
				sparksLifetime = 0;
			}
		}
		
		if(sparksright.isPlaying)
		{
			sparksRightLifetime += Time.deltaTime;
			if(sparksRightLifetime >= 0.05f)
			{
				sparksright.Stop();
				sparksRightLifetime = 0;
			}
		}

	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.name == "SmallerBlock")
		{
			// Mirror reflection of move about the paddle's contact normal.
			move = move - 2 * Vector2.Dot(move, col.contacts[0].normal) * col.contacts[0].normal;
			// Only top-face contacts spark; the side follows the reflected x direction.
			if(col.contacts[0].normal.y == 1)
				if(move.x < 0)
					sparksright.Play();
				else
					sparks.Play();
			opacity = 1;
			
			if(PlayerPrefs.GetInt("Sound") == 1){
				kicks.Push(Instantiate(kickSound, Vector3.zero, Quaternion.identity) as GameObject);//instantiate ball kick sound
				kickTemp = kicks[kicks.length - 1] as GameObject;
				kickTemp.transform.parent = cam.transform;
				Invoke("RemoveKick", kickSound.GetComponent<AudioSource>().clip.length);
			}
		}
	}
	/// <summary>
	/// Pairs with each Invoke above; removes the oldest sound first.
	/// </summary>
	public void RemoveKick()
	{
		Destroy(kicks[0] as Object);
		kicks.RemoveAt(0);
	}
}
