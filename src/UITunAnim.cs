/*
 * Turn-change banner. StartAnim activates it, colors three bars with the group's color, fills the
 * title from ui_move_1 and the group's name text, and plays the animation. Once the animation
 * stops, Update calls onMoveEnd and hides the banner.
 */
using UnityEngine;

public class UITunAnim : MonoBehaviour {
    public UISprite Bar;
    public UISprite Bar2;
    public UISprite Bar3;
    public UILabel Title ;

    public Animation playAnim;

    public delegate void OnMoveEnd();
    public OnMoveEnd onMoveEnd;

    public static UITunAnim Instance;

    void Awake()
    {
        Instance = this;
        // The instance registers itself, then hides until StartAnim activates it.
        gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () 
    {
        // Play starts in StartAnim before the next Update, so the callback fires once per run, and
        // deactivating stops further Updates.
        if (!playAnim.isPlaying) 
        {
	        if(onMoveEnd != null)
	        {
	            onMoveEnd();
	        }
	    
            gameObject.SetActive (false);
        }
	}

    public void StartAnim(battle.Group who)
    {
        gameObject.SetActive(true);

        Bar.color = who.UnityColor;
        Bar2.color = who.UnityColor ;
        Bar3.color = who.UnityColor;
        Title.text = string .Format (DataSet .text ("ui_move_1"), DataSet.text(who.name));

        playAnim.Play();
    }

    void OnDestroy()
    {
        onMoveEnd = null ;
        Instance = null ;
    }
}
