using UnityEngine;

using System;

/// <summary>
/// Patch-notes notice with a "hide for today" toggle stored in Engine.Setting.
/// </summary>
public class UIUpDateLogPanel : MonoBehaviour {
    public UILabel attention;
    public UIImageButton confirmbtn;
    public UIToggle toggleBtn;
	// Use this for initialization

    void Awake() {
        // The toggle is cleared on every open, so when the notice is shown the stored flag only
        // stays true if the player ticks it again.
        toggleBtn.value = false;
    }
	void Start () {
        attention.text = DataSet.notice;
        attention.autoResizeBoxCollider = true;
        attention.GetComponent<UIWidget>().ResizeCollider();
        UIEventListener.Get(confirmbtn.gameObject).onClick = this.OnConfirm;
        DateTime time = System.DateTime.Now;
        // Only the day of the month is compared, so the same date in another month also hides the
        // notice.
        if ((Engine.Setting.hide_update_log_today) && (time.Day == Engine.Setting.last_show_day)) {
            toggleBtn.value = true;
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnConfirm(GameObject go) {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Runs on every disable, including the self-hide in Start, which sets the toggle so the flag is kept.
        Engine.Setting.hide_update_log_today = toggleBtn.value;
    }
}
