/*
 * Shows the 3D model of one card under this object. ShowCardModel clears the existing children,
 * loads the card's model in a coroutine and wraps it in a new object that carries an Actor.
 */
using UnityEngine;

public class UIActorModle : MonoBehaviour {

	public static UIActorModle Instance;
    public Actor _actor;

    static int last_show_card_id;

	void Awake()
	{
		Instance = this;
        last_show_card_id = 0;
	}

	void Update () {
	
	}

    public void ShowCardModel(int cardId)
    {
        // A nonzero last_show_card_id marks a load in progress, so calls made before it finishes
        // are ignored, not queued.
        if (last_show_card_id != 0)
            return;
        last_show_card_id = cardId;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays stable during this
            // loop.
            Destroy(transform.GetChild(i).gameObject);
        }
        StartCoroutine(ActorCreateHelper.LoadActorModel(DataSet.GetCard(cardId).resource, delegate(GameObject go) 
        {
            Debug.Log("On Load Finish" + go);
            GameObject g = new GameObject(DataSet.GetCard(cardId).resource);

            if (go != null) {
                go.transform.parent = g.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }
			_actor = g.AddComponent<Actor>();
            _actor.transform.parent = this.transform;
            _actor.transform.localPosition = new Vector3(0, 0, 0);
            _actor.transform.localRotation = new Quaternion();
            last_show_card_id = 0;
        }));
    }


    void OnDestroy()
    {
        Instance = null;
    }

}
