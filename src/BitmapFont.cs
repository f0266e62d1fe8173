/*
 * Draws an integer as a row of digit sprites, one child sprite per character of its decimal text,
 * then shifts the shared parent to align the row. Start builds the row from the serialized value,
 * and the number setter rebuilds it only when the value changes.
 */
using UnityEngine;

public class BitmapFont : MonoBehaviour {
	public UIAtlas fontAtlas;
	public Align align;
	public GameObject alignRoot;
	public int Space;
	public enum Align{
		Center,
		Left,
		Right
	}
	UISprite[] textList;
	public int _number;
	int _width;
	// Use this for initialization
	void Start () {
		UpdateSprite ();
	}

	// Update is called once per frame
	void Update () {
	}
	void UpdateAlign(){
		if (align == Align.Center) {
			alignRoot.transform.localPosition = new Vector3 (-_width / 2, 0, 0);
		} else if (align == Align.Left) {
			alignRoot.transform.localPosition = new Vector3 (0, 0, 0);
		} else if (align == Align.Right) {
			alignRoot.transform.localPosition = new Vector3 (-_width, 0, 0);
		}
	}
	void UpdateSprite(){
		if (textList != null) {
			// Destroy is deferred to the end of the frame, so childCount and GetChild(i) stay
			// stable while this loop runs.
			int _length = alignRoot.transform.childCount;
			for (int i=0; i<_length; i++) {
				Destroy (alignRoot.transform.GetChild (i).gameObject);
			}
		}
		char[] arr = _number.ToString ().ToCharArray();
		textList = new UISprite[arr.Length];
		_width = 0;
		for (int x = 0; x < arr.Length; x ++) {
			// Each sprite is sized from the "0" sprite, so spacing is uniform: for 305 with
			// 20-pixel sprites and Space 2, x is 0, 22 and 44, _width ends at 66 and Center shifts
			// the row by -33.
			textList[x] = NGUITools.AddSprite(alignRoot, fontAtlas, "0");
			textList[x].MakePixelPerfect();
			textList[x].pivot = UIWidget.Pivot.Left;
			textList[x].transform.localPosition = new Vector3(x*(textList[x].width+Space),0);
			_width += textList[x].width+Space;
			if (x >= arr.Length) {
				textList[x].gameObject.SetActive(false);
			} else {
				textList[x].gameObject.SetActive(true);
				textList[x].spriteName = arr[x].ToString();

			}
		}
		UpdateAlign ();
	}
	public int number{
		get{
			return _number;
		}
		set{
			if(value != _number)
			{
				_number = value;
				UpdateSprite();
			}
		}
	}
}
