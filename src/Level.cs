/*
 * Holds the scene's single Level through a static Instance set in Awake and cleared on destroy. It
 * tracks the battler the player has selected, with a marker effect that follows it, and spawns
 * unparented particle prefabs from Resources.
 */
using UnityEngine;
public class Level : MonoBehaviour
{
    public UIActionNew uiactionPrefab;
    public UIDamage uidamagePrefab;
    public GameObject targetObject;
	public GameObject playerTargetObject;
	public GameObject playerSelectFX;
	public GameObject target;
	
	private GameBattler _selected;
    public void SelectTarget(GameBattler bt)
    {
		// While AI control, video playback or an action is running, any selection request becomes
		// a clear, which also hides the marker.
		if(GameMap.IsAIControl ||GameMap.IsPlayVideo || GameMap.Instance.IsPlayAction())
		{
			bt = null;
		}
        _selected = bt;
		playerSelectFX.gameObject.SetActive(_selected != null);
    }
	public static Level Instance;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Update()
	{
		if(_selected != null)
		{
			// Lifted 0.02 units so the marker sits just above the battler.
			playerSelectFX.transform.position = _selected.transform.position + new Vector3(0, 0.02f,0);
		}
	}
	
	public GameObject PlayParticle(string name, Vector3 worldPosition)
    {
        GameObject go = (GameObject)Resources.Load("fx/" + name);
        if(go != null)
        {
            go = (GameObject)Instantiate(go, worldPosition, Quaternion.identity);
            return go;
        }
        return null;
    }
	void OnDestroy()
	{
		Instance = null;
	}
}
