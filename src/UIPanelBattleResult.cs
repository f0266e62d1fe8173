/*
 * Shows the victory or defeat screen with stars, experience, gold and item rewards. Show activates
 * the panel, and Init chooses between the victory and fail objects from the winner. InitReward
 * fills in the rewards. The return button works only after delayTime has counted down while the
 * panel is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelBattleResult : MonoBehaviour {

	public UILabel exp;

	public UILabel gold;

	public UILabel item;

    public Transform itemRootNode;

    public GameObject btnReturn;

    public GameObject victory;

    public GameObject fail;

    public UIItem itemPrefab;

    public UIStar[] stars;

	public static UIPanelBattleResult Instance;

    /// <summary>
    /// Reduced every frame in Update; return is accepted only once it drops below zero, about two
    /// seconds of active time.
    /// </summary>
    public float delayTime = 2f;

    private void Awake()
    {
        Instance = this;
        this.gameObject.SetActive(false);
    }

	private void Start()
    {
        UIEventListener.Get(btnReturn).onClick = OnBtnReturn;
	}

	private void Update()
    {
        delayTime -= Time.deltaTime;
	}

    private void OnLoadFinish()
    {

    }

	private void OnBtnReturn(GameObject go){
        if (delayTime < 0)
        {
			GameMap.Instance.OnReturnToMainScene();
        }
	}

    public void Init(global::battle.BattleResultAction action){
		GameMapHand map = GameMap.Instance as GameMapHand;
        if (map != null)
        {
			// With a GameMapHand, the local group's id decides the outcome; on any other map,
			// winner 0 counts as victory.
			victory.SetActive(map.LocalPlayerGroup.group_id == action.winner);
			fail.SetActive(!victory.activeSelf);
        }
        else
        {
            victory.SetActive(action.winner == 0);
            fail.SetActive(! victory.activeSelf);
        }
    }

    private void PlayStar(int star)
    {
        // The stars array needs at least three entries; star 2 lights the first two. Each star
        // gets i * 2 as its second argument: 0, 2 and 4.
        for (int i = 0; i < 3; i++)
        {
            bool result = star >= i + 1;
            this.stars[i].Show(result, i * 2);
        }
    }
	
	public void InitReward(int star, int gold,  int exp, int[] items)
    {
		PlayStar(star);
        // Duplicate ids are tallied: [5, 5, 9] gives 5→2 and 9→1, which makes two icons, while the
        // item label shows the total of 3.
        Dictionary<int, int> temp = new Dictionary<int, int>();
        for (int i = 0; i < items.Length; i++)
        {
            if (! temp.ContainsKey(items[i]))
            {
                temp.Add(items[i], 1);
            }
            else
            {
                temp[items[i]]++;
            }
        }
        this.exp.text = "[00ff00]+" + exp;
        this.gold.text = "[00ff00]+" + gold;
        item.text = "[00ff00]+" + items.Length;
        int count = 0;
        foreach (var kv in temp)
        {
            UIItem uiItem = NGUITools.AddChild(this.itemRootNode.gameObject, this.itemPrefab.gameObject).GetComponent<UIItem>();
            uiItem.UpdateItem(kv.Key, kv.Value);
            uiItem.GetComponent<UISprite>().alpha = 0f;
            TweenAlpha  ta = uiItem.gameObject.GetComponent<TweenAlpha>();
            // Icons fade in one after another, half a second apart.
            ta.delay = count * 0.5f;
            ta.from = 0f;
            ta.to = 1f;
            ta.style = UITweener.Style.Once;
            ta.PlayForward();
            // Five icons per row, 90 units apart: the seventh icon (count 6) goes to (90, -90).
            uiItem.transform.localPosition = new Vector3((count % 5) * 90, (count / 5) * -90, 0);
            count ++;
        }
	}

	public static void Show(global::battle.BattleResultAction result)
    {
        Instance.gameObject.SetActive(true);
        Instance.Init(result);
	}

	public static void Hide(){
		Instance.gameObject.SetActive(false);
	}
	
	private void OnDestroy()
    {
		Instance = null;
	}
}
