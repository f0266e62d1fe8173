/*
 * Shows the player's gold and diamonds and switches between six sub-panels. Each tab handler
 * activates one panel and deactivates the other five, so the panel on screen depends only on the
 * last tab pressed. Before any tab is pressed, the panels keep the active state the prefab gives
 * them. Back closes the screen and opens the main table, and Open and Close keep one screen in
 * Instance.
 */
using UnityEngine;
using Codeplex.Data;

public class UISpaceStation : MonoBehaviour 
{
	public UILabel gold;
	public UILabel diamond;
	public UIButton addgold;
	public UIButton adddiamond;
	public UIImageButton backbtn;
	/// <summary>
	/// Tab i (0 to 5) opens the i-th panel field below, in declaration order, so at least six
	/// buttons are required.
	/// </summary>
	public UIButton[] tabbtn;
	public GainCardPanel gaincardpanel;
	public TaskPanel taskpanel;
	public TopUpPanel topuppanel;
	public AddCapatityPanel addcapatitypanel;
	public ActivityPanel activitypanel;
	public SystemSetPanel systemsetpanel;

	void Start ()
	{
		UpdateMoney ();
		UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
		UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
		
		UIEventListener.Get(tabbtn[0].gameObject).onClick = OnTab1;
		UIEventListener.Get(tabbtn[1].gameObject).onClick = OnTab2;
		UIEventListener.Get(tabbtn[2].gameObject).onClick = OnTab3;
		UIEventListener.Get(tabbtn[3].gameObject).onClick = OnTab4;
		UIEventListener.Get(tabbtn[4].gameObject).onClick = OnTab5;
		UIEventListener.Get(tabbtn[5].gameObject).onClick = OnTab6;
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// Copies gold and diamond from LocalPlayer into the labels. This class calls it only from
	/// Start, so callers must invoke it again after the balances change.
	/// </summary>
	public void UpdateMoney()
	{
		gold.text = GamePlayer.LocalPlayer.gold.ToString ();
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString ();
	}

	public void Onaddgold(GameObject go)
	{

	}

	public void Onadddiamond(GameObject go)
	{

	}

	public void OnBack(GameObject go)
	{
		Close();
		MainTable.Open();
	}

	/// <summary>
	/// The tab handlers differ only in which panel they set active; adding a panel means hiding it
	/// in every handler.
	/// </summary>
	public void OnTab1(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (true);
		taskpanel.gameObject.SetActive (false);
		topuppanel.gameObject.SetActive (false);
		addcapatitypanel.gameObject.SetActive (false);
		activitypanel.gameObject.SetActive (false);
		systemsetpanel.gameObject.SetActive (false);
	}
	public void OnTab2(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (false);
		taskpanel.gameObject.SetActive (true);
		topuppanel.gameObject.SetActive (false);
		addcapatitypanel.gameObject.SetActive (false);
		activitypanel.gameObject.SetActive (false);
		systemsetpanel.gameObject.SetActive (false);
	}
	public void OnTab3(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (false);
		taskpanel.gameObject.SetActive (false);
		topuppanel.gameObject.SetActive (true);
		addcapatitypanel.gameObject.SetActive (false);
		activitypanel.gameObject.SetActive (false);
		systemsetpanel.gameObject.SetActive (false);
	}

	public void OnTab4(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (false);
		taskpanel.gameObject.SetActive (false);
		topuppanel.gameObject.SetActive (false);
		addcapatitypanel.gameObject.SetActive (true);
		activitypanel.gameObject.SetActive (false);
		systemsetpanel.gameObject.SetActive (false);
	}
	public void OnTab5(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (false);
		taskpanel.gameObject.SetActive (false);
		topuppanel.gameObject.SetActive (false);
		addcapatitypanel.gameObject.SetActive (false);
		activitypanel.gameObject.SetActive (true);
		systemsetpanel.gameObject.SetActive (false);
	}
	public void OnTab6(GameObject go)
	{
		gaincardpanel.gameObject.SetActive (false);
		taskpanel.gameObject.SetActive (false);
		topuppanel.gameObject.SetActive (false);
		addcapatitypanel.gameObject.SetActive (false);
		activitypanel.gameObject.SetActive (false);
		systemsetpanel.gameObject.SetActive (true);
	}
	/// <summary>
	/// Clears Instance however the object is destroyed, so the next Open builds a new screen.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;
	}
	
	public static UISpaceStation Instance;
	/// <summary>
	/// Returns the screen already open, or else instantiates the prefab at index 14 of UIManager's
	/// UI list under the UI root.
	/// </summary>
	public static UISpaceStation Open()
	{
		if(Instance != null) return Instance;
		Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[14]).GetComponent<UISpaceStation>();
		return Instance;
	}
	
	public static void Close()
	{
		if(Instance == null) return;
		GameObject.Destroy(Instance.gameObject);
		Instance = null;
	}
}
