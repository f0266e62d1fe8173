/*
 * Keeps the union mercenary grid in step with UIUnion's list. UpdateMercenaryList destroys all
 * rows and rebuilds them, UpdateMercenaryState re-initialises the row with the same card id, and
 * row clicks are passed on through onSelectMercenary.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMercenaryList : MonoBehaviour {
	public UIGrid MercenaryListRoot;
	public UIMercenary mercenaryPrefab;
	
	public delegate void EventSelectMercenary(UIMercenary mc);
	public EventSelectMercenary onSelectMercenary;
	
	private List<UIMercenary> list;
	
	public List<UIMercenary> MercenaryList 
	{
		get 
		{
			return list;
		}
	}

	void Awake () 
	{
		// Created in Awake so the update methods can run before Start.
		list = new List<UIMercenary>();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void UpdateMercenaryState(GameUnion.MercenaryInfo mc)
	{
		foreach(UIMercenary item in list)
		{
			if(item.mc.card.id == mc.card.id)
			{
				item.Init(mc);
				break;
			}
		}
	}
	
	public void UpdateMercenaryList()
	{
		for(int i = 0; i< list.Count;++i)
		{
			Destroy( list[i].gameObject);
		}
		list.Clear();
		
		List<GameUnion.MercenaryInfo> mc_list = UIUnion.Instance.GetMercenaryList();

		for(int i = 0 ; i < mc_list.Count ; i ++)
		{
			// Members below level 2 see only their own mercenaries; others see every entry.
			if(UIUnion.Instance.LocalMember.level < 2 && mc_list[i].owner.pi.id != GamePlayer.LocalPlayer.GetID())
			{
				continue;
			}
			UIMercenary item = NGUITools.AddChild(MercenaryListRoot.gameObject,mercenaryPrefab.gameObject).GetComponent<UIMercenary>();
			item.Init(mc_list[i]);
			list.Add(item);
			UIEventListener.Get(item.gameObject).onClick = OnSelected;
		}
		
		// Asks the grid to lay out the new rows.
		MercenaryListRoot.repositionNow = true;
	}
	
	void OnSelected(GameObject go)
	{
		if(onSelectMercenary != null)
		{
			onSelectMercenary(go.GetComponent<UIMercenary>());
		}
	}
	
	// 获取已在界面上编辑好的雇佣兵
	public UIMercenary GetSelected()
	{
		// Reads the active toggle of group 1, so each row is expected to carry a UIToggle in that
		// group.
		return (UIMercenary)UIToggle.GetActiveToggle(1).GetComponent<UIMercenary>();
	}
}
