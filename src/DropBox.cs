/*
 * Shows a dropped item as a box tinted by the item's quality, with a UI icon floating above it.
 * Create instantiates the prefab, and Init must then run before the icon exists. The box destroys
 * itself after five seconds and takes the icon with it.
 */
using System.Linq;
using UnityEngine;

public class DropBox : MonoBehaviour {
	public MeshRenderer[] boxQuality;
	Transform item_object = null;
	float item_height = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	void LateUpdate(){
		if (item_object != null) {
						item_height += Time.deltaTime;
						item_height = Mathf.Min (item_height, 1.5f);
						// The point rises one unit per second up to 1.5 units. The main camera
						// projects it to the screen, then z is zeroed and the UI camera unprojects
						// it.
						Vector3 pos = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0,item_height,0));
						pos.z = 0;
						pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
						item_object.position = pos;
				}
	}
	void OnDestroy(){
		if (item_object != null) {
			// The icon sits under the UI panel, not under the box, so it needs its own Destroy.
			Destroy(item_object.gameObject);
		}
	}
	public void Init(int item_id,Vector3 pos){
		config_item item = DataSet.GetItem (item_id);
		transform.position = pos;
		for (int i=0; i<boxQuality.Length; i++) 
			boxQuality [i].material.color = Util.quality_color ( item.quality);
		UIPanel panel = UIPanelHUD.Instance.transform.parent.GetComponent<UIPanel> ();
		
		UITexture sprite = NGUITools.AddChild<UITexture> (panel.gameObject); 
		sprite.mainTexture = ResourceManager.LoadIcon( item.icon ); 

		sprite.MakePixelPerfect ();
		item_object = sprite.transform;
		
		TweenScale s = sprite.gameObject.AddComponent<TweenScale> ();
		s.from = new Vector3 (0.2f, 0.2f, 0.2f);
		s.to = Vector3.one;
		s.PlayForward ();
		
		gameObject.AddComponent<DestroyThisTimed> ().time = 5.0f;
	}
	public static DropBox Create(){
		return (Instantiate (Resources.Load ("weapons/baoxiang")) as GameObject).GetComponent<DropBox> ();
	}
}
