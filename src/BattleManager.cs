/*
 * Runs a battle scene: queued actions advance one at a time from Update, and helpers spawn effects
 * on actors, find the spot in front of an actor and count turns. Actors and icons live in
 * dictionaries keyed by id that Start creates, so PlayFx and GetFront need Start to have run and
 * the id to be present, or the indexer throws.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;
public class BattleManager : MonoBehaviour
{
	List<PlayAction> _actions;
	
	public UnityEngine.Vector3[]  StartPosition;

    public Transform ActorRoot;
    public Dictionary<int, Actor> Actors;
    public Dictionary<int, UIBattleIcon> Icons;
    public Transform LeftIconRoot;
    public Transform RightIconRoot;

    public UIBattleIcon BattleIconPrefab;
	
	public GameObject BtnSpeedUp;
	
	public BitmapFont bfTuns;
	
	public UILabel TextLable;
	int tuns=0;
	
	/// <summary>
	/// Static, so the double-speed choice carries into the next battle; OnDestroy resets the time
	/// scale but not this flag, and Start applies 2x again.
	/// </summary>
	static bool speedUp = false;
	public Transform PlayFx(string fx, int target)
	{
        GameObject go = (GameObject)Resources.Load("fx/" + fx);
        if (go != null)
        {
            go = (GameObject)Instantiate(go);
            go.transform.parent = ActorRoot;

            go.transform.localPosition = Actors[target].transform.localPosition;
            // Effects on the positive-x side are turned 180 degrees about the up axis so they face
            // the other way.
            if(go.transform.localPosition.x > 0)
            {
                go.transform.Rotate(Vector3.up, 180);
            }
            return go.transform;
        }
        return null;
	}

    public Vector3 GetFront(int target)
    {
        // Even ids get the point one unit toward +x, and odd ids one unit toward -x.
        if (target % 2 == 0)
        {
            Vector3 pos = Actors[target].transform.localPosition;
            return new Vector3(pos.x + 1, pos.y, pos.z);
        }
        else
        {
            Vector3 pos = Actors[target].transform.localPosition;
            return new Vector3(pos.x - 1, pos.y, pos.z);
        }
    }

	public void PlaySound(string name)
	{
		UnityEngine.Debug.Log("PlaySound " + name);
	}
	
	public void AddTun()
	{
		tuns++;
		bfTuns.number = tuns;
	}
	
	void OnSpeedUp(GameObject go)
	{
		if(speedUp)
		{
			Time.timeScale = 1f;
			speedUp = false;
		}else
		{
			Time.timeScale = 2.0f;
			speedUp = true;
		}
	}
	void OnDestroy()
	{
		Time.timeScale = 1.0f;
	}
	
	// Use this for initialization
	void Start ()
    {
		// Runs first, so the counter shows 1 on entry.
		AddTun();
		
		UIEventListener.Get(BtnSpeedUp.gameObject).onClick = OnSpeedUp;
		
		if(speedUp)
		{
			Time.timeScale = 2.0f;
		}
	    Actors = new Dictionary<int, Actor>();
        Icons = new Dictionary<int, UIBattleIcon>();
        _actions = new List<PlayAction>();
	}
	void Update()
	{
	    if (_actions != null && _actions.Count > 0)
	    {
	        // Only the head action runs. It is dropped once its Update returns true, so the next
	        // action starts on the following frame.
	        if (_actions[0].Update())
	        {
	            _actions.RemoveAt(0);
	        }
	    }
	}
}
