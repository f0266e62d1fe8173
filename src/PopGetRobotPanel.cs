/*
 * Shows one card's detail popup with its model, image, name and stars, and on closing tells
 * PopGetTenPanel which of its slots may proceed. Callers Open it, set ishave, state2num and
 * nextdelay, then call NewRobotInfo. Without ishave it waits for the state1 button; with ishave it
 * shows the state2 text, shrinks cardrobot after 2 seconds and closes itself after 2.4. On either
 * close, a nextdelay in 0..9 copies the popup's elapsed time into PopGetTenPanel.robotdelaytime
 * and clears tenof[nextdelay], which releases that slot.
 */
using UnityEngine;

public class PopGetRobotPanel : MonoBehaviour
{
    public GameObject[] stars;
    public UITexture image;
    public UILabel name;

   public UIImageButton state1;
    public UILabel state2;
    public GameObject cardrobot;

    public int state2num;
    /// <summary>
    /// Seconds since this popup's first Update; handed to PopGetTenPanel on close so it can push
    /// its later slots back by that long.
    /// </summary>
    private float time;
    /// <summary>
    /// Slot to release in PopGetTenPanel on close; values outside 0..9, such as -1 or 10, skip the
    /// write, and any value inside that range needs PopGetTenPanel.Instance to exist.
    /// </summary>
    public int nextdelay = 0;
    public bool ishave = false;

    /// <summary>
    /// Stops the shrink tween from being restarted on every frame after 2 seconds.
    /// </summary>
    private bool onetimeonly = true;
    public static PopGetRobotPanel Instance;

    private void Start()
    {
        Instance = this;
        UIEventListener.Get(state1.gameObject).onClick = OnConfirm;
    }

    private void Update()
    {
        time += Time.deltaTime;

        if (time > 2f&&ishave&&onetimeonly)
        {
                   iTween.ScaleTo(cardrobot, iTween.Hash("scale", new Vector3(0, 0, 1), "islocal", true, "time", 0.5f, "delay", 0.1f));
             onetimeonly = false;
        }
        // Close destroys the object and clears Instance, so this branch runs once even though time
        // keeps rising.
        if (time > 2.4f&&ishave)
        {
            if (nextdelay >= 0 && nextdelay < 10)
            {
                PopGetTenPanel.Instance.robotdelaytime = time;
                PopGetTenPanel.Instance.tenof[nextdelay] = false;
            }

            Close();
        }
    }

    public void OnConfirm(GameObject go)
    {
        if (nextdelay >= 0 && nextdelay < 10)
        {
            PopGetTenPanel.Instance.robotdelaytime = time;
            PopGetTenPanel.Instance.tenof[nextdelay] = false;
        }
        Close();
    }


    public void NewRobotInfo(GameCard card,int star)
    {
        
        if (!ishave)
        {
            state1.gameObject.SetActive(true);
            state2.gameObject.SetActive(false);
        }
        if (ishave)
        {
            state1.gameObject.SetActive(false);
            state2.gameObject.SetActive(true);
            // state2num fills the first placeholder of the localised text.
            state2.text = string.Format(DataSet.text("ui_have_c_get_piece_1"), state2num);
        }
        iTween.ScaleTo(cardrobot, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.5f, "delay", 0.3f));

        // The button state and scale-in are set even without a card; only the model, image, name
        // and stars need one.
        if (card == null) return;
        UIActorModle.Instance.ShowCardModel(card.baseId);

        image.mainTexture = ResourceManager.LoadIcon(card.icon2());
        name.text = string.Format("{0}", card.GetName());
        SetAllStarHide();
        StarShow(star);
    }

    public void SetAllStarHide()
    {
         // Assumes stars holds at least ten entries.
         for (int i = 0;i < 10;i++)
        {
            stars[i].SetActive(false);
        }
    }

    public void StarShow(int star)
    {
        // star must be 1..10; a star of 3 turns on stars[2] alone, so exactly one star object is
        // visible.
        stars[star - 1].SetActive(true);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public static PopGetRobotPanel Open()
    {
        if (Instance != null) return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[15]).GetComponent<PopGetRobotPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null) return;
        Destroy(Instance.gameObject);
        Instance = null;
    }

}
