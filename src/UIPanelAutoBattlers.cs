/*
 * Lists the local player's battlers as a grid of UIAutoBattler entries. Init runs from Start and
 * destroys any existing entries. It then adds one entry for each GameBattler in the map's actor
 * list that belongs to the local player's group. If the map is not a GameMapHand or a video is
 * playing, the list stays empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelAutoBattlers : MonoBehaviour {

	public GameObject uiAutoBattlerPrefab;
	
	public UIGrid battlerRoot;
	
	public List<UIAutoBattler> battlers = new List<UIAutoBattler>();

	public static UIPanelAutoBattlers Instance;

	public static bool forceShow = false;

	public void Init ()
    {
		Debug.Log("Init "+GameMap.Instance.aStar.actors.Count);
		foreach (UIAutoBattler child in battlers){
			Destroy(child.gameObject);
		}
		this.battlers.Clear();
		this.battlers = new List<UIAutoBattler>();
        GameMapHand map = GameMap.Instance as GameMapHand;
        if (map != null && !GameMap.IsPlayVideo)
        {
			foreach (GameActor act in GameMap.Instance.aStar.actors)
            {
	        	GameBattler battler = act as GameBattler;
                if ( battler != null)
                {
                	if (battler.group.id == map.LocalPlayerGroup.id){
						UIAutoBattler uiAutoBattler = NGUITools.AddChild(this.battlerRoot.gameObject, this.uiAutoBattlerPrefab.gameObject).GetComponent<UIAutoBattler>();
						uiAutoBattler.Init(battler);
						this.battlers.Add(uiAutoBattler);
                	}
                }
            }

        	// Asks the UIGrid to lay out the children that were just added.
        	this.battlerRoot.repositionNow = true;
        }
	}

	private void Awake()
    {
        Instance = this;
    }

	private void Start()
    {
		Init();
	}


	private void Update()
    {
		
	}

	private void OnDestroy()
    {
		Instance = null;
	}
}
