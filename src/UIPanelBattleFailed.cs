/*
 * Defeat panel that starts hidden; a click on its background sprite returns to the main scene
 * through GameMap.
 */
using UnityEngine;

public class UIPanelBattleFailed : MonoBehaviour {

	public static UIPanelBattleFailed Instance;
	
	public UISprite spriteBG;

	private void Awake()
    {
        Instance = this;
        this.gameObject.SetActive(false);
    }

	private void Start()
    {
		UIEventListener.Get(spriteBG.gameObject).onClick = this.OnClickScreen;
	}

	private void OnClickScreen(GameObject go)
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
