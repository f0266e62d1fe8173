/*
 * Shows the declaring member and the fighter slots of a union fight, reading everything from the
 * static PopUnionFightPanel.info. A button toggles a side robot list open and closed.
 * UpdateRobotSetInfo rebuilds one SmallRobot per slot on each call, and act records whether the
 * next press opens or closes the list.
 */
using UnityEngine;

using System.Collections.Generic;

public class UnionFightRobotSet18 : MonoBehaviour {

    public GameObject father;
    public GameObject son;
    public UIImageButton setbtn;
    public UITexture masterimage;
    public UILabel mastername;
    public UISprite masterpos;
    public UILabel getinrobot;
    /// <summary>
    /// act is 1 when the list is closed and 2 when it is open. Start resets it because the static
    /// field outlives the panel.
    /// </summary>
    public static int act = 1;
    public List<SmallRobot> srobj = new List<SmallRobot>();
    // Use this for initialization
	void Start () {
        act = 1;
        UIEventListener.Get(setbtn.gameObject).onClick = this.OnSet;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void DestroySROBJ()
    {
        int count = srobj.Count;
        for (int i = 0; i < count; i++)
        {
            SmallRobot sre = srobj[i];
            GameObject.Destroy(sre.gameObject);
        }
        srobj.Clear();
    }
    /// <summary>
    /// Returns the index of the first null slot, or -1 when every slot is filled or there are none.
    /// </summary>
    public int GetFreePos() {
        int num = PopUnionFightPanel.info.cards.Length;
        for (int i = 0; i < num; i++) {
            if (PopUnionFightPanel.info.cards[i] == null) {
                return i;
            }
        }
        return -1;
    }
    public void UpdateRobotSetInfo() { 
        //update robot list
        DestroySROBJ();
        masterimage.mainTexture = ResourceManager.LoadIcon(PopUnionFightPanel.info.declare_man.icon);
        mastername.text = PopUnionFightPanel.info.declare_man.name;

        int num = 0;
        int robotmolenum = PopUnionFightPanel.info.cards.Length;
        for (int i = 0; i < robotmolenum; i++) {
            SmallRobot srobot = NGUITools.AddChild(father, son).GetComponent<SmallRobot>();
            // Six slots per row, 88 units apart from x = -220, with odd slots raised 40 units and
            // rows 170 apart. For example, i = 7 lands at (-132, -100).
            srobot.transform.localPosition = new Vector3(-220 + 88 * (i % 6), 30 + 40 * (i % 2) - 170 * (i / 6), 0);
            srobot.index = i;
            // Filled slots keep their SmallRobot disabled, while empty ones show the mark and
            // re-enable it.
            srobot.transform.GetComponent<SmallRobot>().enabled = false;
            if (PopUnionFightPanel.info.cards[i] != null)
            {
                num++;
                srobot.SmallRobotInfo(0L, PopUnionFightPanel.info.cards[i].card);
            }
            else
            { 
                srobot.mark.SetActive(true);
                srobot.transform.GetComponent<SmallRobot>().enabled = true;
            }
            srobj.Add(srobot);
        }
        // num counts filled slots and is shown against the total slot count.
        getinrobot.text = string.Format(DataSet.text("ui_c_out_fight_2"),
            num,PopUnionFightPanel.info.cards.Length);
    }
    public void OnSet(GameObject go) {
        switch(act){
            case 1:
                // Slides the right panel to local x 180 over 0.3 s after a 0.1 s delay, then shows
                // and refreshes the list. Case 2 reverses both, and any other act value does
                // nothing.
                iTween.MoveTo(PopUnionFightPanel.Instance.uiright,iTween.Hash(
                    "position",new Vector3(180,0,0),"islocal",true,"delay",0.1f,"time",0.3f));
                PopUnionFightPanel.Instance.robotlist.gameObject.SetActive(true);
                PopUnionFightPanel.Instance.robotlist.UpdateMercenaryList();
                setbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_finish");
                act = 2;
                break;
            case 2:
                iTween.MoveTo(PopUnionFightPanel.Instance.uiright, iTween.Hash(
                    "position", new Vector3(0, 0, 0), "islocal", true, "delay", 0.1f, "time", 0.3f));
                PopUnionFightPanel.Instance.robotlist.gameObject.SetActive(false);
                PopUnionFightPanel.Instance.robotlist.UpdateMercenaryList();
                setbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_c_set");
                act = 1;
                break;
        }
    }
    void OnClickCallUnionrobot(GameObject go){ 
        
        
    }
}
