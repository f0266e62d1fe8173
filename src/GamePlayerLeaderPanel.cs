/*
 * Switches a character display between three poses. The inspector supplies parallel body, mouth
 * and eye sprite arrays, and AlterBrow shows one body while hiding the other two. No other member
 * runs logic, so the pose changes only when other code calls AlterBrow.
 */
using UnityEngine;


public class GamePlayerLeaderPanel : MonoBehaviour {
    public UISprite[] body;
    public UISprite[] mouth;
    public UISprite[] eye;
    public UILabel[] content;
    float time;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// Pose values 1, 2 and 3 map to array slots 0, 1 and 2, and any other value changes nothing.
    /// Each array needs at least three entries. MakePixelPerfect resizes each widget to the sprite
    /// it was just given.
    /// </summary>
    public void AlterBrow(int pose) {
        if (pose == 1)
        {
            body[0].gameObject.SetActive(true);
            body[1].gameObject.SetActive(false);
            body[2].gameObject.SetActive(false);
            body[0].spriteName = "29新手美女1全身";
            mouth[0].spriteName = "29新手美女1嘴巴";
            eye[0].spriteName = "29新手美女1眼睛";
            body[0].MakePixelPerfect();
            mouth[0].MakePixelPerfect();
            eye[0].MakePixelPerfect();
        }
        if (pose == 2) {
            body[0].gameObject.SetActive(false);
            body[1].gameObject.SetActive(true);
            body[2].gameObject.SetActive(false);
            body[1].spriteName = "29新手美女2全身";
            mouth[1].spriteName = "29新手美女2嘴巴";
            eye[1].spriteName = "29新手美女2眼睛";
            body[1].MakePixelPerfect();
            mouth[1].MakePixelPerfect();
            eye[1].MakePixelPerfect();
        }
        if (pose == 3)
        {
            body[0].gameObject.SetActive(false);
            body[1].gameObject.SetActive(false);
            body[2].gameObject.SetActive(true);
            body[2].spriteName = "29新手美女3全身";
            mouth[2].spriteName = "29新手美女3嘴巴";
            eye[2].spriteName = "29新手美女3眼睛";
            body[2].MakePixelPerfect();
            mouth[2].MakePixelPerfect();
            eye[2].MakePixelPerfect();
        }
    }
}
