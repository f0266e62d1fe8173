/*
 * Result screen shown after a battle video. Start fills in names, levels, icons and win or fail
 * marks from GameMap.video. The buttons either replay the same video or return to the main scene.
 */
using UnityEngine;

public class UIPanelBattleVideo : MonoBehaviour {

	public UILabel labelAttackerName;

	public BitmapFont fontAttackerLevel;

	public UITexture spriteAttackerIcon;

	public UISprite spriteAttackerMark;

	public UILabel labelTargetName;

	public BitmapFont fontTargetLevel;
	
	public UITexture spriteTargetIcon;

	public UISprite spriteTargetMark;

	public UIImageButton btnPlayAgain;

	public UIImageButton btnExit;
	
	public static UIPanelBattleVideo Instance;

	/// <summary>
	/// Both mark names are read from the sprites in Awake, before Start can swap them, so they keep
	/// the sprite names set in the scene. Being static, they are shared by every instance.
	/// </summary>
	private static string win_mark;

	private static string failed_mark;

	private void Awake()
    {
        Instance = this;
		win_mark = spriteAttackerMark.spriteName;
		failed_mark = spriteTargetMark.spriteName;
        this.gameObject.SetActive(false);
    }

	private void Start()
    {
		if ( GameMap.video != null )
        {
			labelAttackerName.text = GameMap.video.attackerName;
			fontAttackerLevel.number = GameMap.video.attackerLevel;
			spriteAttackerIcon.mainTexture = ResourceManager.LoadIcon(GameMap.video.attackerIcon);
			labelTargetName.text = GameMap.video.targetName;
			fontTargetLevel.number = GameMap.video.targetLevel;
			spriteTargetIcon.mainTexture = ResourceManager.LoadIcon(GameMap.video.targetIcon);

			// The victory flag refers to the attacker: the two sides swap both the mark sprite and
			// the localized label.
			if ( GameMap.video.victory ) {
				spriteAttackerMark.spriteName = win_mark;
				spriteAttackerMark.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_win");
				spriteTargetMark.spriteName = failed_mark;
				spriteTargetMark.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_fail");
			} else {
				spriteAttackerMark.spriteName = failed_mark;
				spriteAttackerMark.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_fail");
				spriteTargetMark.spriteName = win_mark;
				spriteTargetMark.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_win");
			}
		}
		UIEventListener.Get(btnPlayAgain.gameObject).onClick = this.OnPlayAgain;
		UIEventListener.Get(btnExit.gameObject).onClick = this.OnExit;
	}

	private void OnPlayAgain (GameObject go)
    {
        // The ack is kept before the map is destroyed. It is then wrapped in a new Msg and handed
        // to GameWorld under the name PlayVideoAck, so the same video starts again.
        global::GameWorld.Msg_s2c_PlayVideoAck _ack = GameMap.video;
        ObjectManager.DestroyGameObject(GameMap.Instance);
        this.gameObject.SetActive(false);
        Msg msg1 = new Msg();
        msg1.BodyPraseFrom<global::GameWorld.Msg_s2c_PlayVideoAck>(_ack);
        GameWorld.Instance.SendMessage("PlayVideoAck", msg1);
	}

	private void OnExit (GameObject go)
    {
        GameMap.Instance.OnReturnToMainScene();
	}
	
	private void Update()
    {
		
	}
	
	private void OnDestroy()
    {
		Instance = null;
	}
}
