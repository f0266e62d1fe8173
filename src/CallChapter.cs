/*
 * A chapter button in the level-select UI. ShowChapterName stores the chapter number and whether
 * it is open, and labels the button either with the chapter number or with the player level it
 * needs. OnClick always switches the war-map sprite to this chapter; only for an open chapter does
 * it refresh the shared gate widgets in UIFighting through Frush and record the current chapter.
 */
using UnityEngine;

public class CallChapter : MonoBehaviour
{
    public UILabel chaptername;
    private int _index;
    public int index
    {
        get {return _index;}
    }
    private bool _open;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void Frush()
    {
        Debug.Log(DataSet.GetDifGatesList(index, UIFighting.Instance.Selectdifficulty).Count);
        // One gate widget per level row: gateObj must hold at least this many entries.
        // Selectchapter is set before GateInfo because GateInfo reads it to fetch its own row.
        int count = DataSet.GetDifGatesList(index, UIFighting.Instance.Selectdifficulty).Count;
        for (int i = 0; i < count; i++)
        {
            NewCallGate gate = UIFighting.Instance.gateObj[i];

            UIFighting.Instance.Selectchapter = index;
            gate.GateInfo();

            if (UIFighting.Instance.jumpgate == gate.lvid && !UIFighting.hidearrow)
            {
                gate.seobj.SetActive(true);
            }
            else
            {
                gate.seobj.SetActive(false);
            }
        }
    }

    public void OnClick()
    {

        UIFighting.Instance.warmap.spriteName = string.Format("第{0}章", index);

	    if (!_open) return;
        Frush();
        UIFighting.Instance.currentcp = index;
		
    }

    public void ShowChapterName(int idx, bool open)
    {
        _index = idx;
        _open = open;
        if (_open)
        {
            chaptername.text = string.Format( DataSet.text("ui_z_1") , _index );
        }
        else
        {
            // The open-level table is indexed idx - 1, so chapter numbers start at 1: chapter 1
            // reads element 0.
            chaptername.text = string.Format( DataSet.text("ui_open_lv_z_color_1") , DataSet.world.level_chapter_open_level[idx - 1]);
        }
    }   
}
