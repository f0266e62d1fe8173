/*
 * Shows a pop-up for a newly obtained robot card. Open creates or reuses the single instance, and
 * NewRobotInfo fills in the card's model, icon, name and star and plays a grow-in tween. The
 * ishave flag chooses between a confirm button and a pieces label. When ishave is set, Update
 * shrinks the card after two seconds and closes the panel itself; otherwise the confirm button
 * closes it.
 */
using UnityEngine;

public class PopGetRobotPanel2 : MonoBehaviour
{ 
    public GameObject[] stars;
    public UITexture image;//立绘  
    public UILabel name;//名字
    public UIImageButton state1;
    public UILabel state2;
    public GameObject cardrobot;
    public int state2num=0;
    public bool ishave=false;

    /// <summary>
    /// Seconds since this panel started updating. Update compares it with the 2 s shrink point and
    /// the 2.4 s close point.
    /// </summary>
    float time;
    /// <summary>
    /// Keeps the shrink tween from being started again on every frame after the 2 s mark.
    /// </summary>
    bool onetimeonly=false;
    public static PopGetRobotPanel2 Instance;

    void Start()
    {
        UIEventListener.Get(state1.gameObject).onClick = OnConfirm;
    }
    
    void Update()
    {
        time += Time.deltaTime;
        // Only the ishave case times out; without it the panel stays until the confirm button
        // calls Close.
        if (time > 2f && ishave && !onetimeonly)
        {
            iTween.ScaleTo(cardrobot, iTween.Hash("scale", new Vector3(0, 0, 1), "islocal", true, "time", 0.5f, "delay", 0.1f));
            onetimeonly = true;
        }
        if (time > 2.4f && ishave)
        {
            Close();
        }
    }

    public void OnConfirm(GameObject go)
    {
        Close();
    }
    
    public void NewRobotInfo(int cardid,int star)
    {
        // A card not yet owned gets the confirm button; an owned one gets state2, with state2num
        // put into the pieces text.
        if (!ishave)
        {
            state1.gameObject.SetActive(true);
            state2.gameObject.SetActive(false);
        }
        if (ishave)
        {
            state1.gameObject.SetActive(false);
            state2.gameObject.SetActive(true);
            state2.text = string.Format(DataSet.text("ui_pieces_get_1"),state2num);
        }
        iTween.ScaleTo(cardrobot, iTween.Hash("scale", new Vector3(1,1, 1), "islocal", true, "time", 0.5f, "delay", 0.3f));
        // A card id of 0 still gets the button or label state and the grow tween, but its model,
        // icon, name and stars are left untouched.
        if (cardid == 0) return;
        UIActorModle.Instance.ShowCardModel(cardid);
        image.mainTexture = ResourceManager.LoadIcon(DataSet.GetDriver(DataSet.GetCard(cardid).driver_id).icon);
        name.text = string.Format("{0}", DataSet.GetCard(cardid).name);
        StarShow(star);
    }

    public void SetAllStarHide()
    {
        // Expects stars to hold at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            stars[i].SetActive(false);
        }
    }

    public void StarShow(int star)
    {
        // Turns on a single star object, counted from 1: a star of 3 turns on stars[2], so star
        // must lie between 1 and stars.Length.
        stars[star - 1].SetActive(true);
    }

    public static PopGetRobotPanel2 Open()
    {
        // Instance is cleared only by Close, so a second Open while the panel exists returns the
        // same object.
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject,
            UIManager.Instance.UIList[34]).GetComponent<PopGetRobotPanel2>();
        return Instance;

    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        Destroy(Instance.gameObject);
        Instance = null;
    }
};
