/*
 * Each time a round ends, either shows a Chartboost ad or restarts the current mode, based on a
 * record kept in PlayerPrefs under "UnityReference". The record is Base64 text: an eight-character
 * "dd-MM-yy" date, one digit and an optional "ok". Show reads the record, and BackToShow rewrites
 * it without the "ok". The mode is restarted through the "Actions" object, whose component is
 * chosen by scene index.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Text.RegularExpressions;
using System;

[System.Serializable]
public class Ad : UnityEngine.MonoBehaviour
{
	public UnityEngine.WWW www;
	/// <summary>
	/// Cleared by BackToShow(true) and set again by BackToShow(false); while it is false, Show only
	/// replays.
	/// </summary>
	public bool canAd;
	public UnityEngine.GameObject chartboost;
	public UnityEngine.GameObject chartboostAPI;
	/// <summary>
	/// Counts Show calls; as a byte it wraps to 0 after 255, so the count starts over.
	/// </summary>
	public byte called;
	public UnityEngine.GameObject adPlugObj;
	
	public Ad()
	{
		canAd = true;
	}
	
	public virtual void Update()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space))
		{
			UnityEngine.Debug.Log(Base64.Decode(UnityEngine.PlayerPrefs.GetString("UnityReference")));
		}

		
	}
	
	public virtual void Show( bool canShow )
	{
		// The ad object outlives the replay's reload, so the count goes on.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		called++;
		// An ad is tried only from the second call on, so the first round that ends never shows
		// one.
		if (canAd && canShow != false && called>=2 )
		{
			string txt = Base64.Decode(UnityEngine.PlayerPrefs.GetString("UnityReference"));
			// Skips the eight date characters; the rest must be one digit from 0 to 3 followed by
			// "ok". A record ending in "3ok" matches, while one ending in "3" alone, as
			// BackToShow(true) leaves it, replays instead.
			if (Regex.IsMatch(txt.Substring(8), "^[0-3](ok)$"))
			{
				// The manager is created once and afterwards found by name, so repeated calls
				// reuse it.
				if (UnityEngine.GameObject.Find("ChartboostActuManager") == null)
				{
					UnityEngine.Object.Instantiate(chartboostAPI, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
					adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(chartboost, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
					adPlugObj.name = "ChartboostActuManager";
				}
				
				UnityEngine.GameObject.Find("ChartboostActuManager").GetComponent("ChartboostManager").SendMessage("Show", true);
			}
			else
			{
				// Scenes 1, 2 and 3 map to the Classic, Madness and Arcade components; any other
				// scene sends nothing.
				if (UnityEngine.Application.loadedLevel == 1)
				{
					UnityEngine.GameObject.Find("Actions").GetComponent("Classic").SendMessage("Replay", true);
				}
				else
				{
					if (UnityEngine.Application.loadedLevel == 2)
					{
						UnityEngine.GameObject.Find("Actions").GetComponent("Madness").SendMessage("Replay", true);
					}
					else
					{
						if (UnityEngine.Application.loadedLevel == 3)
						{
							UnityEngine.GameObject.Find("Actions").GetComponent("Arcade").SendMessage("Replay", true);
						}
					}
				}
			}
		}
		else
		{
			if (UnityEngine.Application.loadedLevel == 1)
			{
				UnityEngine.GameObject.Find("Actions").GetComponent("Classic").SendMessage("Replay", true);
			}
			else
			{
				if (UnityEngine.Application.loadedLevel == 2)
				{
					UnityEngine.GameObject.Find("Actions").GetComponent("Madness").SendMessage("Replay", true);
				}
				else
				{
					if (UnityEngine.Application.loadedLevel == 3)
					{
						UnityEngine.GameObject.Find("Actions").GetComponent("Arcade").SendMessage("Replay", true);
					}
				}
			}
		}

	}
	
	
	/// <summary>
	/// With back true, the mode replays with false, ads stop for this object and the record loses
	/// its "ok"; with false, ads are allowed again and Replay gets true.
	/// </summary>
	public virtual void BackToShow( bool back )
	{
		if (back)
		{
			if (UnityEngine.Application.loadedLevel == 1)
			{
				UnityEngine.GameObject.Find("Actions").GetComponent("Classic").SendMessage("Replay", false);
			}
			else
			{
				if (UnityEngine.Application.loadedLevel == 2)
				{
					UnityEngine.GameObject.Find("Actions").GetComponent("Madness").SendMessage("Replay", false);
				}
				else
				{
					if (UnityEngine.Application.loadedLevel == 3)
					{
						UnityEngine.GameObject.Find("Actions").GetComponent("Arcade").SendMessage("Replay", false);
					}
				}
			}
			canAd = false;
			// Keeps today's date plus the digit at index 8 of the old record, so the pattern in
			// Show stops matching until a record with "ok" is written again.
			UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , Base64.Decode(UnityEngine.PlayerPrefs.GetString("UnityReference"))[8].ToString())));
			UnityEngine.PlayerPrefs.Save();
		}
		else
		{
			canAd = true;
			if (UnityEngine.Application.loadedLevel == 1)
			{
				UnityEngine.GameObject.Find("Actions").GetComponent("Classic").SendMessage("Replay", true);
			}
			else
			{
				if (UnityEngine.Application.loadedLevel == 2)
				{
					UnityEngine.GameObject.Find("Actions").GetComponent("Madness").SendMessage("Replay", true);
				}
				else
				{
					if (UnityEngine.Application.loadedLevel == 3)
					{
						UnityEngine.GameObject.Find("Actions").GetComponent("Arcade").SendMessage("Replay", true);
					}
				}
			}
		}

	}
	
	public virtual void Main()
	{
	}
}
