/*
 * Shows sweep rewards in two rows. The array overload turns each list of item ids into an
 * id-to-quantity dictionary. The dictionary overload first destroys the icons from the previous
 * call, then writes the exp and gold labels. It then spawns one CallProps per distinct id under
 * father1 or father2, each with a staggered move-and-grow tween. Every spawned icon is kept in
 * propsobj so the next call can remove it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CallSweepList : MonoBehaviour
{ 
		public GameObject father1;
		public GameObject son1;
		public GameObject father2;
		public GameObject son2;
    public GameObject bubble;
    public UILabel rewardsexp;
    public UILabel rewardsgold;
		/// <summary>
		/// Every CallProps spawned by the dictionary overload, across both rows; emptied only by
		/// DestroyObj.
		/// </summary>
		System.Collections.ArrayList propsobj=new System.Collections.ArrayList();
	
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
		
		public void QuickBattleResultInfo()
		{
		
				
		}
		/// <summary>
		/// Counts duplicates so a repeated id shows once with a quantity: a = {5,5,7} gives {5:2,
		/// 7:1}. A null array yields an empty dictionary, so that row shows nothing.
		/// </summary>
		public void QuickBattleResultInfo(int[] a,int[] b,int exp,int gold)
		{
				Dictionary<int,int> idnum1=new Dictionary<int, int>();
				if(a!=null){
			
						for( int i=0 ;i<a.Length ;i++ )
				        {
							Debug.Log(string.Format("{0}",a[i]));
								if( idnum1.ContainsKey( a[i] ) ) 
								{
										
										idnum1[ a[i] ] ++ ;
								}
								else
								{
										idnum1.Add( a[i] , 1 ) ;
								}
						}
				}
		
				Dictionary<int,int> idnum2=new Dictionary<int, int>();
				if(b!=null){
						for( int i=0 ;i<b.Length ;i++ )
						{
							Debug.Log(string.Format("{0}",b[i]));
								if( idnum2.ContainsKey( b[i] ) ) 
								{
										
										idnum2[ b[i] ] ++ ;
								}
								else
								{
										idnum2.Add( b[i] , 1 ) ;
								}
						}
				}
						
				QuickBattleResultInfo( idnum1 , idnum2 ,exp ,gold ) ;
		}
		
		public void QuickBattleResultInfo(Dictionary<int,int> idnum1,Dictionary<int,int> idnum2,int exp,int gold)
		{
				// Runs first so a repeated call replaces the old icons instead of stacking new
				// ones on them.
				DestroyObj();
        rewardsexp.text = string.Format("X{0}" , exp);
        rewardsgold.text = string.Format("X{0}" , gold);
				int count=0;
				foreach( KeyValuePair<int,int> kv in idnum1 )
				{
						CallProps prop=NGUITools.AddChild(father1,son1).GetComponent<CallProps>();
						// Each icon starts at x = -260 at zero scale and tweens to -260 +
						// 100*count. The third icon (count 2) ends at x = -60, moving after 0.6 s
						// and growing after 0.4 s.
						prop.transform.localPosition=new Vector3(-260,0,0);
						prop.transform.localScale=new Vector3(0,0,0);

						iTween.MoveTo(prop.gameObject,iTween.Hash("position",(new Vector3(-260+100*count,0,0)),
						                                       "islocal",true,
						                                       "time",0.2f,
						                                       "delay",count*0.3f));
						
						iTween.ScaleTo(prop.gameObject,iTween.Hash("scale",(new Vector3(1,1,1)),
						                                        "islocal",true,
						                                        "time",0.2f,
						                                        "delay",count*0.2f));

						prop.propsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(kv.Key).icon);
						prop.propsnum.text=kv.Value.ToString();
						prop.index=kv.Key;
						propsobj.Add(prop);
						count++;
				}
				
				count=0;
				foreach( KeyValuePair<int,int> kv in idnum2 )
				{
						CallProps prop=NGUITools.AddChild(father2,son2).GetComponent<CallProps>();
						prop.transform.localPosition=new Vector3(-260,0,0);
						prop.transform.localScale=new Vector3(0,0,0);
						
						// The second row's delays are offset by the first row's size. With two
						// first-row items, the second row's first icon moves after 0.6 s and grows
						// after 0.8 s.
						iTween.MoveTo(prop.gameObject,iTween.Hash("position",(new Vector3(-260+100*count,0,0)),
						                                       "islocal",true,
						                                       "time",0.2f,
						                                       "delay",idnum1.Count*0.3+count*0.3f));
						
						iTween.ScaleTo(prop.gameObject,iTween.Hash("scale",(new Vector3(1,1,1)),
						                                        "islocal",true,
						                                        "time",0.2f,     
						                                        "delay",idnum1.Count*0.4+count*0.2f));
						
						prop.propsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(kv.Key).icon);
						prop.propsnum.text=kv.Value.ToString();
        prop.index = kv.Key;
						propsobj.Add(prop);
						count++;
				}
		}
		/// <summary>
		/// Destroys each tracked icon's GameObject, then clears the list so the next call starts
		/// from empty.
		/// </summary>
		public void DestroyObj()
		{
				if(propsobj.Count!=0){
				
						for(int i=0;i<propsobj.Count;i++)
						{
								CallProps tempobj=propsobj[i] as CallProps;
			
								GameObject.Destroy(tempobj.gameObject);
			
								
						}
						propsobj.Clear();
				
				}
		}
}
