/*
 * Fetches an ad decision from adServer once at startup, picks an ad network and stores the choice
 * in PlayerPrefs under "UnityReference". Start opens the request, and Update polls it every frame
 * until it finishes. Every branch then clears searchAd, so the answer is handled only once. The
 * record is Base64 of the "dd-MM-yy" date, a network digit and "ok", or of the date and "2" when
 * the server turns ads off; Ad.Show reads this same record later. The chosen network's prefab is
 * created and given a fixed name so that other code can find it.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;

[System.Serializable]
public class OldAd : UnityEngine.MonoBehaviour
{
	public UnityEngine.WWW www;
	public bool canAd;
	public bool searchAd;
	public UnityEngine.GameObject tapfortap;
	public UnityEngine.GameObject chartboost;
	public UnityEngine.GameObject chartboostAPI;
	public UnityEngine.GameObject admob;
	public byte called;
	public UnityEngine.GameObject adPlugObj;
	/// <summary>
	/// Passed unchanged to WWW in Start as the request address.
	/// </summary>
	public string adServer;
	
	public OldAd()
	{
		canAd = true;
	}
	
	/// <summary>
	/// Opens the request for today's ad decision at the ad server's address.
	/// </summary>
	public virtual void Start()
	{
		www = new UnityEngine.WWW(adServer);
		searchAd = true;
	}
	
	public virtual void Update()
	{
		// Unity runs Start before the first Update, so www already exists when this check runs.
		if (searchAd && www.isDone)
		{
			byte rand = 0;
			string txt;
			byte ronnie;
			byte ginger;
			byte roger;
			
			if (www.error == null)
			{
				// The answer must start with a 5-character marker. A response shorter than 5
				// characters has no marker.
				if (www.text.Length >= 5 && www.text.Substring(0,5) == "bCu@&")
				{
					txt = www.text.Substring(5);
					
					// The first payload character chooses the mode: "0" turns ads off, "1" lets
					// the client draw a network, and anything else is read as a list of network
					// digits to pick from.
					if (txt[0] != "0"[0])
					{
						if (txt[0] == "1"[0])
						{
							// The number drawn here is both stored in the record and used below to
							// choose which prefab to create.
							rand = (byte)UnityEngine.Mathf.Round(UnityEngine.Random.Range(2,4));
							searchAd = false;
							// Adding a byte to the string appends its decimal value, so with rand
							// 3 the record decodes to the date followed by "3ok".
							UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , rand), "ok")));
							UnityEngine.PlayerPrefs.Save();
						}
						else
						{
							// The upper bound is exclusive, so any index of the list can be drawn.
							// For example, "234" gives 2, 3 or 4.
							rand = (byte)Char.GetNumericValue(txt[(int)UnityEngine.Mathf.Round(UnityEngine.Random.Range(0,txt.Length))]);
							searchAd = false;
							UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , rand), "ok")));
							UnityEngine.PlayerPrefs.Save();
						}
						
						// 2 creates the tapfortap prefab, 3 the Chartboost API plus its manager,
						// and 4 the admob prefab; for any other value nothing is created, but the
						// record has already been written.
						ronnie = rand;
						if (RuntimeServices.EqualityOperator(ronnie, 2))
						{
							adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(tapfortap, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
							adPlugObj.name = "TapForTapActuManager";
						}
						else
						{
							if (RuntimeServices.EqualityOperator(ronnie, 3))
							{
								UnityEngine.Object.Instantiate(chartboostAPI, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
								adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(chartboost, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
								// Ad.Show finds this object by the name "ChartboostActuManager",
								// so both names have to stay the same.
								adPlugObj.name = "ChartboostActuManager";

							}
							else
							{
                                if (RuntimeServices.EqualityOperator(ronnie, 4))
                                {
                                    adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(admob, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
                                    adPlugObj.name = "AdmobActuManager";
                                }
							}
						}
					}
					else
					{
						// With ads off, the record has no "ok", so the pattern in Ad.Show fails
						// and it replays directly; no prefab is created here.
						searchAd = false;
						canAd = false;
						UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , "2")));
						UnityEngine.PlayerPrefs.Save();
					}
				}
				else
				{
					// A reply without the marker, or shorter than it, is treated like a successful
					// reply and gets a random network.
					rand = (byte)UnityEngine.Mathf.Round(UnityEngine.Random.Range(2, 4));
					searchAd = false;
					UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , rand), "ok")));
					UnityEngine.PlayerPrefs.Save();
					roger = rand;
					if (RuntimeServices.EqualityOperator(roger, 2))
					{
						adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(tapfortap, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
						adPlugObj.name = "TapForTapActuManager";
					}
					else
					{
						if (RuntimeServices.EqualityOperator(roger, 3))
						{
							UnityEngine.Object.Instantiate(chartboostAPI, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
							adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(chartboost, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
							adPlugObj.name = "ChartboostActuManager";
						}
						else
						{
                            if (RuntimeServices.EqualityOperator(roger, 4))
                            {
                                adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(admob, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
                                adPlugObj.name = "AdmobActuManager";
                            }
						}
					}
				}
			}
			else
			{
				// A failed request also draws a network and writes an "ok" record, so the outcome
				// is the same as for a reply without the marker.
				rand = (byte)UnityEngine.Mathf.Round(UnityEngine.Random.Range(2, 4));
				searchAd = false;
				UnityEngine.PlayerPrefs.SetString("UnityReference", Base64.Encode(RuntimeServices.op_Addition(RuntimeServices.op_Addition(System.DateTime.Today.ToString("dd-MM-yy") , rand), "ok")));
				UnityEngine.PlayerPrefs.Save();
				ginger = rand;
				if (RuntimeServices.EqualityOperator(ginger, 2))
				{
					adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(tapfortap, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
					adPlugObj.name = "TapForTapActuManager";
				}
				else
				{
					if (RuntimeServices.EqualityOperator(ginger, 3))
					{
						UnityEngine.Object.Instantiate(chartboostAPI, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
						adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(chartboost, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
						adPlugObj.name = "ChartboostActuManager";
					}
					else
					{
                        if (RuntimeServices.EqualityOperator(ginger, 4))
                        {
                            adPlugObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(admob, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
                            adPlugObj.name = "AdmobActuManager";
                        }
					}
				}
			}
		}
		
		// GetKey is true on every frame the up key is held, so the decoded record is logged once
		// per frame.
		if (UnityEngine.Input.GetKey("up"))
		{
			UnityEngine.Debug.Log(Base64.Decode(UnityEngine.PlayerPrefs.GetString("UnityReference")));
		}

	}
	
	/// <summary>
	/// With back true, sends Replay(false) to the current mode, turns ads off and drops "ok" from
	/// the record; with false, turns ads back on and sends Replay(true).
	/// </summary>
	public virtual void BackToShow( bool back )
	{
		if (back)
		{
			// Scenes 1, 2 and 3 pick the Classic, Madness and Arcade components on "Actions";
			// other scenes send nothing.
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
			// Index 8 is the first character after the eight-character date, so a record ending in
			// "3ok" becomes today's date plus "3". The decoded record needs at least nine
			// characters for this index to exist.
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
