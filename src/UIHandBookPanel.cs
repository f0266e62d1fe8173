/*
 * Shows the robot cards from DataSet.world.id_card_map as a grid of CallHandBook entries, each
 * cloned from son under father. Eight tab buttons rebuild the grid. The first four tabs filter
 * through DepartmentRobot and blank the summary widgets. The last four filter through
 * DepartmentRobot2 and fill the summary from the local player's per-type data through AchieveInfo.
 * Each rebuild first destroys the entries tracked in chbobj, and one panel at a time is reached
 * through the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHandBookPanel : MonoBehaviour
{
	public GameObject father;
	public GameObject son;

	public UIImageButton backbtn;
	public UIImageButton btnjinhua;

	/// <summary>
	/// Start wires indices 0 to 7 here, so the array needs at least eight buttons.
	/// </summary>
	public UIButton[] typebtn;	

	public UISprite gradeicon;
	public UILabel gradename;
	public UIProgressBar bar;
	public UILabel rotnum;
	public UILabel BuffValues;
	public UILabel collect_robot;


	/// <summary>
	/// Holds the entries spawned for the current grid, so Destroychb can remove them before the
	/// next rebuild.
	/// </summary>
	List<CallHandBook> chbobj = new List<CallHandBook>();

	/// <summary>
	/// Set by Open and cleared by Close or OnDestroy; while it is set, Open returns it instead of
	/// creating another panel.
	/// </summary>
	public static UIHandBookPanel Instance;
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get (backbtn.gameObject).onClick = OnBack;
		UIEventListener.Get (typebtn[0].gameObject).onClick = OnType1;
		UIEventListener.Get (typebtn[1].gameObject).onClick = OnType2;
		UIEventListener.Get (typebtn[2].gameObject).onClick = OnType3;
		UIEventListener.Get (typebtn[3].gameObject).onClick = OnType4;
		UIEventListener.Get (typebtn[4].gameObject).onClick = OnType5;
		UIEventListener.Get (typebtn[5].gameObject).onClick = OnType6;
		UIEventListener.Get (typebtn[6].gameObject).onClick = OnType7;
		UIEventListener.Get (typebtn[7].gameObject).onClick = OnType8;

		UIEventListener.Get (btnjinhua.gameObject).onClick = OnJinhua;


		// The evolution button shows only once the player's level reaches the value at index 8 of
		// player_functions_open_level.
		if(GamePlayer.LocalPlayer.level >= DataSet.world.player_functions_open_level[8])
		{
			btnjinhua.gameObject.SetActive(true);
		}
		else
		{
			btnjinhua.gameObject.SetActive(false);
		}

		// Opens on the first tab with the summary blank and hidden, the same state OnType1 leaves.
		CreatePart (0);
		// Fills the format text with the number of cards the player owns and the total number of
		// cards in the catalogue.
		collect_robot.text = string.Format(DataSet.text("ui_collect_2"),GamePlayer.LocalPlayer.Package.cards.Count,DataSet.world.id_card_map.Length);
		bar.value = 0;
		gradeicon.spriteName = string.Empty;
		gradename.text = string.Empty;
		rotnum.text = string.Empty;
		BuffValues.text = string.Empty;
		BuffValues.parent.gameObject.SetActive (false);
		bar.gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnJinhua(GameObject go)
	{
		Close ();
		UIPanelSuperEvolution.Open ();
	}
	public void OnBack(GameObject go)
	{
		Close ();
		MainTable.Open ();
	}
	public void OnType1(GameObject go)
	{
		CreatePart (0);

		bar.value = 0;
		gradeicon.spriteName = string.Empty;
		gradename.text = string.Empty;
		rotnum.text = string.Empty;
		BuffValues.text = string.Empty;
		BuffValues.parent.gameObject.SetActive (false);
		bar.gameObject.SetActive (false);
	}
	public void OnType2(GameObject go)
	{
		CreatePart (1);

		bar.value = 0;
		gradeicon.spriteName = string.Empty;
		gradename.text = string.Empty;
		rotnum.text = string.Empty;
		BuffValues.text = string.Empty;
		BuffValues.parent.gameObject.SetActive (false);
		bar.gameObject.SetActive (false);
	}
	public void OnType3(GameObject go)
	{
		CreatePart (2);

		bar.value = 0;
		gradeicon.spriteName = string.Empty;
		gradename.text = string.Empty;
		rotnum.text = string.Empty;
		BuffValues.text = string.Empty;
		BuffValues.parent.gameObject.SetActive (false);
		bar.gameObject.SetActive (false);
	}
	public void OnType4(GameObject go)
	{
		CreatePart (3);

		bar.value = 0;
		gradeicon.spriteName = string.Empty;
		gradename.text = string.Empty;
		rotnum.text = string.Empty;
		BuffValues.text = string.Empty;
		BuffValues.parent.gameObject.SetActive (false);
		bar.gameObject.SetActive (false);
	}

	/// <summary>
	/// Tabs five to eight pass cardMinType values 1 to 4 and show that type's summary, unlike tabs
	/// one to four.
	/// </summary>
	public void OnType5(GameObject go)
	{
		CreatePart2(1);
		AchieveInfo (1);
	}
	public void OnType6(GameObject go)
	{
		CreatePart2(2);
		AchieveInfo (2);
	}
	public void OnType7(GameObject go)
	{
		CreatePart2(3);
		AchieveInfo (3);
	}
	public void OnType8(GameObject go)
	{
		CreatePart2(4);
		AchieveInfo (4);
	}

	public void AchieveInfo(int type)
	{
		bar.gameObject.SetActive (true);
		BuffValues.parent.gameObject.SetActive (true);
		gradeicon.spriteName = GamePlayer.LocalPlayer.GetTypeIcon (type);
		gradename.text = GamePlayer.LocalPlayer.GetTypeName (type);
		bar.value = GamePlayer.LocalPlayer.GetTypeProgress (type);
		rotnum.text = GamePlayer.LocalPlayer.GetTypeProgressNum (type);
		BuffValues.text = GamePlayer.LocalPlayer.GetTypeValue (type);
		// Uses white when GetTypeIconGray returns true, and otherwise a tint with the red channel
		// at zero.
		gradeicon.color = GamePlayer.LocalPlayer.GetTypeIconGray(type)? new Color(1,1,1):new Color(0,1,1);
	}

	public void AllRobotInfo()
	{
		CreateAll ();
	}
	/// <summary>
	/// Destroys every tracked entry and then empties the list, so no destroyed reference carries
	/// into the next build.
	/// </summary>
	public void Destroychb()
	{
		if(chbobj.Count !=0)
		{
			for (int n = 0; n < chbobj.Count; n++)
			{
				Object.Destroy(chbobj[n].gameObject);	
			}
			chbobj.Clear ();
		}
	}

	/// <summary>
	/// Lists every card in id_card_map order, with no filter.
	/// </summary>
	public void CreateAll()
	{   
		
		Destroychb ();

		// Adds a SpringPanel to the container if it has none and springs it to (-40,-10,0), so
		// each new list starts from the same scroll position.
		NGUITools.AddMissingComponent<SpringPanel> (father).target = new Vector3 (-40, -10, 0);
		NGUITools.AddMissingComponent<SpringPanel> (father).enabled = true;
		int allcount = DataSet.world.id_card_map.Length;
		
		for (int i = 0; i < allcount; i++)
		{
			CallHandBook itemGo = NGUITools.AddChild (father, son).GetComponent<CallHandBook>();
			// Fills columns of three from top to bottom: i/3 steps x by 105 from -330 and i%3
			// steps y down by 120 from 120. For example, i = 4 lands at (-225, 0).
			itemGo.transform.localPosition = new Vector3 (-330 + (i / 3) * 105,120 - (i % 3) * 120,0);

			itemGo.HandInfo(DataSet.world.id_card_map[i]);
			chbobj.Add(itemGo);
		}


	}

	public void CreatePart(int job)
	{
		Destroychb ();

		List<int> arr = new List<int> ();

		arr = DepartmentRobot (job);
		int allcount = arr.Count;

		NGUITools.AddMissingComponent<SpringPanel> (father).target = new Vector3 (-40, -10, 0);
		NGUITools.AddMissingComponent<SpringPanel> (father).enabled = true;
		for (int i = 0; i < allcount; i++)
		{
			CallHandBook itemGo = NGUITools.AddChild (father, son).GetComponent<CallHandBook>();
			itemGo.transform.localPosition = new Vector3 (-330 + (i / 3) * 105,120 - (i % 3) * 120,0);
			itemGo.HandInfo(arr[i]);
			chbobj.Add(itemGo);
		}
	}

	public void CreatePart2(int job)
	{
		Destroychb ();
		
		List<int> arr = new List<int> ();
		
		arr = DepartmentRobot2 (job);
		int allcount = arr.Count;
		
		NGUITools.AddMissingComponent<SpringPanel> (father).target = new Vector3 (-40, -10, 0);
		NGUITools.AddMissingComponent<SpringPanel> (father).enabled = true;
		for (int i = 0; i < allcount; i++)
		{
			CallHandBook itemGo = NGUITools.AddChild (father, son).GetComponent<CallHandBook>();
			itemGo.transform.localPosition = new Vector3 (-330 + (i / 3) * 105,120 - (i % 3) * 120,0);
			itemGo.HandInfo(arr[i]);
			chbobj.Add(itemGo);
		}
	}
	
	/// <summary>
	/// Job 3 selects cards whose type is 1. Any other job selects cards whose type is not 1 and
	/// whose classType equals job, so type-1 cards appear only under job 3.
	/// </summary>
	public List<int> DepartmentRobot (int job)
	{
		List<int> arr = new List<int> ();
		for(int c = DataSet.world.id_card_map.Length,i=0; i <c; ++i)
		{
			int id = DataSet.world.id_card_map[i];
			if(job==3 && DataSet.GetCard(id).type==1)
			{
				arr.Add(id);
			}
			if(job != 3 && DataSet.GetCard(id).type != 1 && DataSet.GetCard(id).classType == job)
			{
				arr.Add(id);
			}
		}
		return arr;
	}

	/// <summary>
	/// Selects cards whose cardMinType equals job, keeping catalogue order.
	/// </summary>
	public List<int> DepartmentRobot2 (int job)
	{
		List<int> arr = new List<int> ();
		for(int c = DataSet.world.id_card_map.Length,i=0; i <c; ++i)
		{
			int id = DataSet.world.id_card_map[i];
	
			if(DataSet.GetCard(id).cardMinType == job)
			{
				arr.Add(id);
			}
		}
		return arr;
	}

	/// <summary>
	/// Orders card ids by descending quality: a higher-quality a returns -1 and sorts first, and
	/// equal quality returns 0.
	/// </summary>
	public int sortrobot(int a,int b)
	{
		if(DataSet.GetCard(a).quality < DataSet.GetCard(b).quality)
		{
			return 1;
		}
		else if(DataSet.GetCard(a).quality > DataSet.GetCard(b).quality)
		{
			return -1;
		}
		else if(DataSet.GetCard(a).quality == DataSet.GetCard(b).quality)
		{
			return 0;
		}
		return 0;
	}

	void OnDestroy()
	{   
		// Clears the static reference however the panel is destroyed, so Open builds a new panel
		// rather than returning a destroyed one.
		Instance = null;
	}
	
	public static UIHandBookPanel Open()
	{
		if (Instance != null) {
			return Instance;		
		}

		// Loads the HandBookPanel prefab and parents a copy under the UI root; Instance is null
		// unless the prefab carries this component.
		GameObject prefab = Resources.Load("HandBookPanel") as GameObject;
		GameObject go = NGUITools.AddChild (UIManager.Instance.Root.gameObject, prefab);
		
		Instance = go.GetComponent<UIHandBookPanel>();
		
		return Instance;
		
	}
	/// <summary>
	/// Returns at once when no panel is open. Otherwise it clears Instance straight away, because
	/// Destroy only takes effect later in the frame.
	/// </summary>
	public static void Close()
	{
		if (Instance == null) {
			return;		
		}
		Destroy(Instance.gameObject);
		Instance = null;
	}

}
