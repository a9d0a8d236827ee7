using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the ball by hand each frame and bounces it off the top, left and right screen edges, the
/// paddle and nothing else; also lets a coin drift onto the ball once it comes near.
/// </summary>
public class ArcadeBallCollision : MonoBehaviour {

	//computation variables
	public Vector2 move;//direction of ball
	public Vector2 ballSize;//the size of the ball in world coordinate system (units)
	public Rigidbody2D ball;//reference to the ball (the physics rigidbody component)
	public float ballSpeed = 3;//speed of the ball
	public Camera cam;
	public SpriteRenderer glow;//glow on the bottom to indicate ball bounce
	public float opacity = 0;//the opacity of the glow
	public float downLimit = 0;//the position of the paddle in world coordinates compared to the camera, below here, it's considered gameover
	public float time = 0;//the time when the player lost
	public float sparksLifetime = 0;// lifetime of left bounce spark particles
	public float sparksRightLifetime = 0;// lifetime of right bounce spark particles
	public ParticleSystem sparks;//bounce particle system left
	public ParticleSystem sparksright;//bounce particle system right
	public bool gameover = false;//whether the player has lost
	public float coinRadius;//coin radius
	public Transform coin;//reference to the coin object (particle system)
	public float riding = 0;//time counter to detect whether the ball is riding the coin
	public bool addCoin = false;//whether the user just got a coin
	public float blockPos;// position of the paddle upper body relative to the camera plane
	public Vector2 widthInWorld = new Vector2(0,0);// the coordinates of the width of the screen
	public Vector2 leftExtreme = new Vector2(0,0);// the leftmost position available for the coin to spawn at
	public Vector2 rightExtreme = new Vector2(0,0);// the rightmost position available for the coin to spawn at
	public GameObject kickSound;//ball kick sound
	public UnityScript.Lang.Array kicks = new UnityScript.Lang.Array();//array of instantiated kicks
	public GameObject kickTemp;//temp reference to instantiated sound kick

	// Use this for initialization
	void Start () {
		ballSize = ball.gameObject.renderer.bounds.size / 2;
		coinRadius = coin.gameObject.renderer.bounds.size.x / 2;
		
		ball.gravityScale = 0;
		move = Vector2.one;

		// Game over is judged against a point partway above the paddle centre (height / 2.75), not
		// its bottom edge.
		downLimit = GameObject.Find("SmallerBlock").transform.position.y + ( GameObject.Find("SmallerBlock").renderer.bounds.size.y / 2.75f);


		gameover = false;
		riding = 0;

		leftExtreme = cam.ScreenToWorldPoint(new Vector2(0, Screen.height));
		rightExtreme = cam.ScreenToWorldPoint(new Vector2(Screen.width, 0));
		
		leftExtreme.x += coinRadius * 2;
		rightExtreme.x -= coinRadius * 2;
		
		leftExtreme.y -= coinRadius * 2;
		// The lower spawn bound follows the paddle rather than the screen bottom, so coins never
		// spawn below the paddle line.
		rightExtreme.y = downLimit + (coinRadius * 2);
		
		// Rerolls while the coin lands in the top-left box (x < -2.19 and y > 3.57); the range
		// itself keeps it a coin diameter inside the screen edges and above downLimit.
		do {
		coin.transform.position = new Vector3(Random.Range(leftExtreme.x, rightExtreme.x), Random.Range(leftExtreme.y, rightExtreme.y), -1);
		} while(coin.transform.position.x < -2.19f && coin.transform.position.y > 3.57f);

	}
	
	// Update is called once per frame
	void Update () {
		
		// addCoin stays true for exactly one frame after a catch, so readers must poll it every
		// frame or miss the coin.
		if(addCoin)//ball just collected a coin
			addCoin = false;//cancel
		
		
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
			// gravityScale is set to 1 only on game over, so this tells a live ball from a falling
			// one.
			if(ball.gravityScale != 1)//disable sound on game over
			{
				if(PlayerPrefs.GetInt("Sound") == 1){
					kicks.Push(Instantiate(kickSound, Vector3.zero, Quaternion.identity) as GameObject);//instantiate ball kick sound
					kickTemp = kicks[kicks.length - 1] as GameObject;
					kickTemp.transform.parent = cam.transform;
					// One RemoveKick is queued per sound, and all share the same clip length, so
					// removing the oldest from the front matches creation order.
					Invoke("RemoveKick", kickSound.GetComponent<AudioSource>().clip.length);
				}
			}
			
			// Only the y of this point matters; Screen.height as y gives the top edge whatever x
			// is.
			float yBound = cam.ScreenToWorldPoint(Vector3.one * Screen.height).y - ballSize.y;
			
			Vector2 newBallPos = ball.position;
			newBallPos.y = yBound;
			// Snapping the ball back inside stops it re-triggering the bounce on the next frame
			// while still past the edge.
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
			
			// Only x is used; Screen.width as x gives the right edge.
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
			
			// The screen origin gives the left edge in world units.
			float xBound = cam.ScreenToWorldPoint(Vector3.zero).x + ballSize.x;
			
			Vector2 newBallPos = ball.position;
			newBallPos.x = xBound;
			ball.position = newBallPos;
			
			
			move.x *= -1;
			opacity = 1;
		}
		//END CONDITIONALS
		
		//checks whether ball has reached limit of speed - 4
		if(ballSpeed < 4)//increase speed slowly, even slower once above 4
			ballSpeed += Time.deltaTime / 40f;
		else
			ballSpeed += Time.deltaTime / 75f;
		
		
		if(riding == 0)//ball is not riding
		{
			// The catch radius (coinRadius * 1.975 + ballSize.x) is wider than the collect radius
			// below, so a near pass starts the drift before the coin is actually reached.
			if ((coin.transform.position - ball.transform.position).magnitude <= (coinRadius * 1.975f) + ballSize.x)
				riding = Time.time;								//CATCH TIME
		}
		else		//ball is riding for some time already!
		{
			// Collection needs the centres within coinRadius + ballSize.x, i.e. the two outlines
			// touching.
			if ((coin.transform.position - ball.transform.position).magnitude <= coinRadius + ballSize.x)//ball has reached the coin
			{
				riding = 0;		//reset riding
				addCoin = true; //add a coin to the player profile
				do {
					coin.transform.position = new Vector3(Random.Range(leftExtreme.x, rightExtreme.x), Random.Range(leftExtreme.y, rightExtreme.y), -1);
				} while(coin.transform.position.x < -2.19f && coin.transform.position.y > 3.57f);
				
				
			}else//ball is still riding
			{
				// Lerp factor grows from 0 to 0.75 over 1.75 s of riding, e.g. 0.875 s in gives
				// 0.375; the coin closes in faster the longer it rides.
				coin.transform.position = Vector3.Lerp(coin.transform.position, ball.transform.position, .75f * Mathf.Min(new float[]{(Time.time - riding) / 1.75f, 1, 33333}));
			}
		}
		
		//////    GAME OVER AND FAILING BOUNCE CONDITION
		if(ball.position.y < downLimit - .45f && time == 0)//if the ball has passed downLimit and the player has not touched it
		{
			gameover = true;						//gameover
			time = Time.timeSinceLevelLoad;		//log time
			ball.gravityScale = 1;					//activate ball gravity
			// move is handed to physics as an impulse before it is zeroed, so the ball keeps its
			// last heading as it falls.
			ball.AddForce(move * ballSpeed, ForceMode2D.Impulse);//insert movement for gravity force
			move = Vector2.zero;						//disable bounce
		}
		//////    END GAME OVER AND FAILING BOUNCE CONDITION
		
		//// CHECK PARTICLES
		if(sparks.isPlaying)
		{
			sparksLifetime += Time.deltaTime;
			// Sparks are cut after 0.05 s so each bounce gives only a short burst.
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
			// Reflects move about the contact normal: v - 2(v·n)n, e.g. (1,-1) with n=(0,1) gives
			// (1,1).
			move = move - 2 * Vector2.Dot(move, col.contacts[0].normal) * col.contacts[0].normal;
			// Sparks play only for hits on the paddle's top face; the side is picked from the new
			// horizontal direction.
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
	/// Destroys the oldest kick sound; assumes kicks is non-empty, which holds because each call
	/// follows exactly one Push.
	/// </summary>
	public void RemoveKick()
	{
		Destroy(kicks[0] as Object);
		kicks.RemoveAt(0);
	}
}
