/*
 * Queues items the player receives and shows them one at a time as floating entries. AddItem
 * enqueues an item only while a mail box, task, top-up or buy-attention panel is open. Update
 * takes at most one item every show_delay seconds and spawns a copy of itemPrefab. It tweens the
 * copy from from to to over duration and destroys it after the same time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPanelGetItem : MonoBehaviour
{

    public static UIPanelGetItem Instance;

    /// <summary>
    /// One pending display entry: the item id and the amount.
    /// </summary>
    public class Item
    {
        public int id;
        public int count;
    }

    private Queue<Item> _items = new Queue<Item>();

    public UIGetItem itemPrefab;

    public float show_delay = 0.2f;

    public Vector3 from;
    public Vector3 to;
    public float duration;

    private float _timer;

    public void AddItem(int id, int count)
    {
        // Id 2 is also passed to the TDGAVirtualCurrency reward call, whether or not it gets
        // queued.
        if (id == 2)
        {
            TDGAVirtualCurrency.OnReward(count, "赠予");
        }
        if (UIPanelMailBox.Instance != null || TaskPanel.Instance != null || TopUpPanel.Instance!=null || BuyAttentionPanel.Instance!=null)
        {
            Item item = new Item();
            item.id = id;
            item.count = count;
            _items.Enqueue(item);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Instance is set in Start, so it stays null until the panel's first frame.
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;

        if (_timer >= show_delay)
        {
            // The timer resets even when the queue is empty, so a new item waits up to show_delay.
            // With 0.2 s and three items queued at once, they appear at about 0.2, 0.4 and 0.6 s.
            _timer = 0;
            if (_items.Count > 0)
            {
                Item item = _items.Dequeue();
                UIGetItem obj_item = NGUITools.AddChild(gameObject, itemPrefab.gameObject).GetComponent<UIGetItem>();
                obj_item.Init(item.id, item.count);
                TweenPosition tp = obj_item.gameObject.AddComponent<TweenPosition>();
                tp.from = from;
                tp.to = to;
                tp.duration = duration;
                tp.PlayForward();
                // Uses the same duration as the tween, so each entry is removed about when its
                // movement ends.
                obj_item.gameObject.AddComponent<DestroyThisTimed>().time = duration;
            }
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
