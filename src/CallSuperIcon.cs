using UnityEngine;

public class CallSuperIcon : MonoBehaviour {
    public UITexture icon;

    public long supercardid;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SuperIconInfo(string name) {
        icon.mainTexture = ResourceManager.LoadIcon(name);
    }

    /// <summary>
    /// Clicking selects this card as the mirror target. The fight button is turned on only while
    /// battles are left; it is never turned off in this method.
    /// </summary>
    void OnClick() {
        UISuperMirrorPanel.Instance.mirrorid = supercardid;
        UISuperMirrorPanel.Instance.SuperMirrorInfo();
        if(GamePlayer.LocalPlayer.mirrorSystem.battle_left_count != 0)
            UISuperMirrorPanel.Instance.fightbtn.isEnabled = true;
    }
}
