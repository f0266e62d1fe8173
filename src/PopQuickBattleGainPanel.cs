/*
 * Shows the rewards of a quick battle as a singleton popup, opened with Open and destroyed with
 * Close. The array overloads of QuickBattleResultInfo merge item ids into id-to-count dictionaries
 * and pass them to the dictionary overload. That overload clears earlier icons, writes exp and
 * gold, and lays out two rows under father1 and father2 with staggered move and scale tweens.
 * TenBattleShow instead adds one sweep result block under father on each call and scrolls to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PopQuickBattleGainPanel : MonoBehaviour {

    

    
	public GameObject father;
	public GameObject son;
	public GameObject father1;
	public GameObject son1;
	public GameObject father2;
	public GameObject son2;
	public GameObject bubble;

	public UILabel rewardsexp;
	public UILabel rewardsgold;

	public UIImageButton btnback;
	public GameObject backobj;
	public UILabel labelDescription;
	public GameObject onelistpanel;

	private ArrayList propsobj=new ArrayList();
    

	/// <summary>
	/// Set by Open and cleared by Close or OnDestroy, so Open builds a new panel once this one is
	/// gone.
	/// </summary>
	public static PopQuickBattleGainPanel Instance;

	void Start () {
		UIEventListener.Get(btnback.gameObject).onClick = OnBack;
		UIEventListener.Get(backobj.gameObject).onClick = OnCB;

	}
	
	void Update () {
	
	}
	public void OnCB(GameObject go)
	{
		Close ();
	}
	public void OnBack(GameObject go)
	{
		Close ();
	}
	/// <summary>
	/// Each block sits 420 units below the previous one, and the spring scrolls father by the
	/// opposite amount. indx 2 places the block at y -840 and springs to y 840. These blocks are
	/// not tracked in propsobj, so DestroyObj leaves them.
	/// </summary>
	public void TenBattleShow(int []a,int[]b,int exp,int gold,int indx)
	{
		onelistpanel.SetActive (false);
		CallSweepList rn=NGUITools.AddChild(father,son).GetComponent<CallSweepList>();
		
		rn.transform.localPosition=new Vector3(0f,-indx*420,0f);
		rn.QuickBattleResultInfo (a, b, exp, gold);
		NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3 (0f, indx*420, 0f);
		NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;
	}
	public void QuickBattleResultInfo(Dictionary<int,int>idnum1,Dictionary<int,int>idnum2,int exp,int gold)
	{

		DestroyObj ();


		rewardsexp.text = string.Format ("X{0}",exp);
		rewardsgold.text = string.Format ("X{0}", gold);

		int a = 0;
		
		NGUITools.AddMissingComponent<SpringPanel>(father1).target = new Vector3 (0f, 80f, 0f);
		NGUITools.AddMissingComponent<SpringPanel>(father1).enabled = true;
		foreach(KeyValuePair<int,int> me in idnum1)
		{
			CallProps rn=NGUITools.AddChild(father1,son1).GetComponent<CallProps>();
			
			rn.transform.localPosition=new Vector3(-270f,0f,0f);
			rn.transform.localScale=new Vector3(0f,0f,0f);
			// Item a starts at x -270 with zero scale and moves to -270+100*a, so the third item
			// ends at x -70. Each later item starts moving 0.3 s and scaling 0.2 s after the one
			// before.
			iTween.MoveTo(rn.gameObject, iTween.Hash("position", new Vector3(-270+100*a, 0f, 0f), "islocal", true,"time",0.2f,"delay",a*0.3f));
			iTween.ScaleTo(rn.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true,"time",0.2f,"delay",a*0.2f));
			
			
			rn.propsimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(me.Key).icon);
			rn.propsnum.text = me.Value.ToString ();
			rn.index=me.Key;
			propsobj.Add(rn);
			a++;
			// a has already been incremented, so only the first five items have drag scrolling
			// turned off.
			if(a<6)
				rn.GetComponent<UIDragScrollView>().enabled=false;
		}
		a = 0;
		foreach(KeyValuePair<int,int> me in idnum2)
		{
			CallProps rn=NGUITools.AddChild(father2,son2).GetComponent<CallProps>();
			
			rn.transform.localPosition=new Vector3(-270f,0f,0f);
			rn.transform.localScale=new Vector3(0f,0f,0f);
			// The second row waits for the first: with three items in idnum1, its first icon
			// starts moving at 0.9 s and scaling at 1.2 s.
			iTween.MoveTo(rn.gameObject, iTween.Hash("position", new Vector3(-270+100*a, 0f, 0f), "islocal", true,"time",0.2f,"delay",idnum1.Count*0.3+a*0.3f));
			iTween.ScaleTo(rn.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true,"time",0.2f,"delay",idnum1.Count*0.4+a*0.2f));
			
			
			rn.propsimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(me.Key).icon);
			rn.propsnum.text = me.Value.ToString ();
			rn.index=me.Key;
			propsobj.Add(rn);
			a++;
			if(a<6)
				rn.GetComponent<UIDragScrollView>().enabled=false;
		}

	}
	//idnum1固定奖励,idnum2抽中奖励
	public void QuickBattleResultInfo(int[] a,int[] count_a,int[] b,int[] count_b,int exp, int gold)
	{
		
		// Repeated ids have their counts summed: a {5,5,7} with count_a {1,2,1} gives 5→3 and 7→1.
		// count_a must be at least as long as a, and likewise count_b for b. A null array gives an
		// empty row.
		Dictionary<int,int>idnum1=new Dictionary<int, int> ();
		if (a != null) {
			int length = a.Length;
			for (int i = 0; i < length; i++) {
				if(idnum1.ContainsKey(a[i])){
					idnum1[a[i]]+=count_a[i];
				}else{
					idnum1.Add(a[i],count_a[i]);
				}
			}		
		}
		Dictionary<int,int>idnum2=new Dictionary<int, int> ();
		if (b != null) {
			int length1 = b.Length;
			for (int i = 0; i < length1; i++) {
                Debug.Log(string.Format("{0}", b[i]));
				if(idnum2.ContainsKey(b[i])){
					idnum2[b[i]]+=count_b[i];
				}else{
					idnum2.Add(b[i],count_b[i]);
				}
			}			
		}


		QuickBattleResultInfo (idnum1,idnum2, exp, gold);
	}
	public void QuickBattleResultInfo(int[] a,int[] b,int exp, int gold)
	{
		
		// Each occurrence counts as one, so a {5,5,7} gives 5→2 and 7→1.
		Dictionary<int,int>idnum1=new Dictionary<int, int> ();
		if (a != null) {
			int length = a.Length;
			for (int i = 0; i < length; i++) {
                Debug.Log(string.Format("{0}", a[i]));
				if(idnum1.ContainsKey(a[i])){
					idnum1[a[i]]+=1;
				}else{
					idnum1.Add(a[i],1);
				}
			}		
		}
		Dictionary<int,int>idnum2=new Dictionary<int, int> ();
		if (b != null) {
			int length1 = b.Length;
			for (int i = 0; i < length1; i++) {
                Debug.Log(string.Format("{0}", b[i]));
				if(idnum2.ContainsKey(b[i])){
					idnum2[b[i]]+=1;
				}else{
					idnum2.Add(b[i],1);
				}
			}			
		}
		
		
		QuickBattleResultInfo (idnum1,idnum2, exp, gold);
	}
    public void DestroyObj()
    {

        if (propsobj.Count != 0)
        {
            for (int i = 0; i < propsobj.Count; i++)
            {
				CallProps rn=propsobj[i] as CallProps;
                Destroy(rn.gameObject);
            }
            propsobj.Clear();
        }
    }

	public void OnDestroy()
	{
		Instance = null;
	}

    /// <summary>
    /// Returns the existing panel if there is one. Otherwise it loads the prefab under RootFind's
    /// root when that exists, or else under UIManager's root.
    /// </summary>
    public static PopQuickBattleGainPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        if (RootFind.Instance != null)
        {
            Instance = NGUITools.AddChild(RootFind.Instance.root.gameObject, Resources.Load("PopQuickBattleGainPanel") as GameObject).GetComponent<PopQuickBattleGainPanel>();
        }
        else
        {
			Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("PopQuickBattleGainPanel") as GameObject).GetComponent<PopQuickBattleGainPanel>();
        }
        return Instance;
    }

    public static void Close()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }


}
