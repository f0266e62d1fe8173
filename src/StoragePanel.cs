/*
 * Gives a storage view with five tabs. Each tab stores its index (0–4) in UILaboratory's
 * popstoragepanel.sltclassfiy, then rebuilds UILaboratory's item list. The list comes from
 * UILaboratory.IDN with a per-tab type code: 0, 4, 2, 3 and 8 for tabs 0 through 4. The list is
 * stored as mainshowlist and passed to Frush. Every step goes through UILaboratory.Instance, so
 * that instance must exist while this panel is used.
 */
using UnityEngine;
using System.Collections.Generic;
public class StoragePanel : MonoBehaviour {

    /// <summary>
    /// Needs at least five buttons, since Start binds indexes 0 through 4.
    /// </summary>
    public UIButton[] tab;
	// Use this for initialization
	void Start () {
       // Opens on the "all" tab, using list type 0, the same as OnAll.
       Frush1();

       UIEventListener.Get(tab[0].gameObject).onClick = OnAll;
       UIEventListener.Get(tab[1].gameObject).onClick = OnParts;
       UIEventListener.Get(tab[2].gameObject).onClick = OnEquipments;
       UIEventListener.Get(tab[3].gameObject).onClick = OnProps;
       UIEventListener.Get(tab[4].gameObject).onClick = OnDiam;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Frush1()
    {
        //创建显示列表
        List<UILaboratory.IDAndNum> al = UILaboratory.IDN(0);
        // Stored before Frush, so UILaboratory keeps the same list it is drawing.
        UILaboratory.Instance.mainshowlist = al;
        //buildgrid
        UILaboratory.Instance.Frush(al);
    }

    public void Frush2()
    {
        //创建显示列表
        List<UILaboratory.IDAndNum> al = UILaboratory.IDN(4);
        UILaboratory.Instance.mainshowlist = al;
        //buildgrid
        UILaboratory.Instance.Frush(al);
    }

    public void Frush3()
    {
        //创建显示列表
        List<UILaboratory.IDAndNum> al = UILaboratory.IDN(2);
        UILaboratory.Instance.mainshowlist = al;
        //buildgrid
        UILaboratory.Instance.Frush(al);
    }

    public void Frush4()
    {
        //创建显示列表
        List<UILaboratory.IDAndNum> al = UILaboratory.IDN(3);
        UILaboratory.Instance.mainshowlist = al;
        //buildgrid
        UILaboratory.Instance.Frush(al);
    }

    public void Frush5()
    {
        //创建显示列表
        List<UILaboratory.IDAndNum> al = UILaboratory.IDN(8);
        UILaboratory.Instance.mainshowlist = al;
        //buildgrid
        UILaboratory.Instance.Frush(al);
    }


    public void OnAll(GameObject go)
    {
        UILaboratory.Instance.popstoragepanel.sltclassfiy = 0;
        Frush1();
    }

    /// <summary>
    /// Tab 1 uses list type 4, so the selection index and the IDN code differ. The same holds for
    /// every tab but the first.
    /// </summary>
    public void OnParts(GameObject go)
    {
        UILaboratory.Instance.popstoragepanel.sltclassfiy =1;
        Frush2();
    }

    public void OnEquipments(GameObject go)
    {
        UILaboratory.Instance.popstoragepanel.sltclassfiy = 2;
        Frush3();
    }

    public void OnProps(GameObject go)
    {
        UILaboratory.Instance.popstoragepanel.sltclassfiy = 3;
        Frush4();
    }

    public void OnDiam(GameObject go)
    {
        UILaboratory.Instance.popstoragepanel.sltclassfiy = 4;
        Frush5();
    }


    /// <summary>
    /// Only toggles the GameObject. The list is not rebuilt when the panel is shown again.
    /// </summary>
    public void SetAct(bool b)
    {
        if (b)//act up
        {

        }
        else//actdown
        {


        }

        gameObject.SetActive(b);
    }

}
