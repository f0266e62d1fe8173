/*
 * In-battle pause menu with end-turn, quit-battle and resume buttons. The panel hides itself in
 * Awake and is shown by Open, which also pauses the map. Close unpauses and hides it, and each
 * button path calls Close.
 */
using UnityEngine;


public class UIPanelMenu : MonoBehaviour {

    public GameObject TunOver;
    public GameObject GameOver;
    public GameObject ReturnGame;

    void Awake()
    {
        Instance = this;
        // The instance is registered before the panel hides itself, so Open can still find it
        // while it is inactive.
        gameObject.SetActive(false);
    }
	// Use this for initialization
	void Start () {
        UIEventListener.Get(TunOver).onClick = OnTunOver;
        UIEventListener.Get(GameOver).onClick = OnGameOver;
        UIEventListener.Get(ReturnGame).onClick = OnReturnGame;
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Only on a hand map during the local player's turn, calls Wait on each unit of the local
    /// group that has not finished acting, then closes the menu.
    /// </summary>
    void OnTunOver(GameObject go)
    {
        var hand = GameMap.Instance as GameMapHand;
        if(hand != null && hand.LocalPlayerGroup.id == hand.PlayCamp)
        {
            foreach(var a in GameMap.Instance.aStar.actors)
            {
                var b = a as GameBattler;
                if( b.group == hand.LocalPlayerGroup && !b.actionEnd)
                {
                    b.Wait();
                }
            }
        }
        Close();
    }

    void OnLoadLevelFinish()
    {
        MainTable.Open();
    }

    /// <summary>
    /// Exits a hand map first when there is one, unpauses and hides the menu through Close, then
    /// returns to the main scene.
    /// </summary>
    public void OnGameOver(GameObject go)
    {
        var hand = GameMap.Instance as GameMapHand;
        if (hand != null)
        {
            hand.OnExitMap();
        }
        Close();
        GameMap.Instance.OnReturnToMainScene();
    }

    void OnReturnGame(GameObject go)
    {
        Close();
    }

    public static UIPanelMenu Instance;
    
    
    void OnDestroy()
    {
        Instance = null;
    }
    
    /// <summary>
    /// Open and Close use the scene panel registered in Awake rather than creating one, and they
    /// toggle GameMap's pause flag alongside its visibility.
    /// </summary>
    public static UIPanelMenu Open()
    {
        GameMap.Instance.pause = true;
        Instance.gameObject.SetActive(true);
        return Instance;
    }
    
    public static void Close()
    {
        GameMap.Instance.pause = false;
        Instance.gameObject.SetActive(false);
    }
}
