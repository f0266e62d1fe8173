/*
 * Victory screen showing stars, player experience, gold, item rewards and experience for each
 * card. Show activates the panel, and Init does nothing with the result, so the content comes only
 * from InitReward. The int[] overload tallies item ids into a dictionary and passes it to the main
 * overload. The main overload lays out the items, looks up the cards by id and hands them to
 * InitCardExp. The return button is ignored until the one-second countdown has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelBattleSuccess : MonoBehaviour {

	public UILabel exp;

	public UILabel gold;

    public Transform itemRootNode;

    public GameObject btnReturn;

    public UIItem itemPrefab;

    public Transform cardRootNode;
	
	public UIBattlerExp cardPrefab;

    public UIStar[] stars;

	public static UIPanelBattleSuccess Instance;

    /// <summary>
    /// Reduced every frame in Update; OnBtnReturn acts only after it falls below zero.
    /// </summary>
    private float delayTime = 1f;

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
    }

    private void PlayStar(int star)
    {
        for (int i = 0; i < 3; i++)
        {
            bool result = star >= i + 1;
            this.stars[i].Show(result, i * 2);
        }
    }
	
	public void InitReward(int star, int gold,  int player_exp, long[] cards,  Dictionary<int, int> items , int exp)
    {
		PlayStar(star);
        this.exp.text =  "[00ff00]+" + player_exp;
        this.gold.text = "[00ff00]+" + gold;
        // A null dictionary or a null card array skips that section.
        if (items != null)
        {
            int count = 0;
            foreach (var kv in items)
            {
                UIItem uiItem = NGUITools.AddChild(this.itemRootNode.gameObject, this.itemPrefab.gameObject).GetComponent<UIItem>();
                uiItem.UpdateItem(kv.Key, kv.Value);
                uiItem.GetComponent<UITexture>().alpha = 0f;
                TweenAlpha ta = uiItem.gameObject.GetComponent<TweenAlpha>();
                // Items fade in one after another: each fade lasts half a second and starts half a
                // second after the previous one.
                ta.delay = count * 0.5f;
                ta.from = 0f;
                ta.to = 1f;
                ta.duration = 0.5f;
                ta.style = UITweener.Style.Once;
                ta.PlayForward();
                // Seven icons per row, 90 units apart: count 8 lands at (90, -90).
                uiItem.transform.localPosition = new Vector3((count % 7) * 90, (count / 7) * -90, 0);
                count ++;
            }
        }
        if (cards != null)
        {
            List<GameCard> cs = new List<GameCard>();
            for (int i = 0; i < cards.Length; i++)
            {
                // Ids that ObjectManager cannot resolve are dropped, so the card row has no gaps.
                GameCard card = ObjectManager.Find<GameCard>(cards[i]);
                if (card != null)
                {
                    cs.Add(card);
                }
            }
            this.InitCardExp(cs, exp);
        }
    }

    public void InitReward(int star, int gold, int player_exp, int[] items, long[] cards, int exp)
    {
        // Repeated ids are tallied: [3, 3, 7] becomes 3→2 and 7→1. A null array gives an empty
        // dictionary.
        Dictionary<int, int> _items = new Dictionary<int, int>();
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                Debug.Log(items[i]);
                if (!_items.ContainsKey(items[i]))
                {
                    _items.Add(items[i], 1);
                }
                else
                {
                    _items[items[i]]++;
                }
            }
        }
        InitReward(star, gold, player_exp, cards, _items, exp);
    }

    private void InitCardExp(List<GameCard> cards, int exp)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            GameCard card = cards[i];
            
            UIBattlerExp uiBattlerExp = NGUITools.AddChild(this.cardRootNode.gameObject, this.cardPrefab.gameObject).GetComponent<UIBattlerExp>();
            uiBattlerExp.Init(card, exp);
            // Cards sit in a single row, 85 units apart.
            uiBattlerExp.transform.localPosition = new Vector3(i * 85, 0, 0);
        }
    }

    public static void Show(global::battle.BattleResultAction result)
    {
        Instance.gameObject.SetActive(true);
        Instance.Init(result);
    }

    public static void Hide()
    {
        Instance.gameObject.SetActive(false);
    }
	
	private void OnDestroy()
    {
		Instance = null;
	}
}
