/*
 * Shows one arena member's icon and name from an ArenaMemberInfo. The score, level and power
 * labels are not written here.
 */
using UnityEngine;

public class UIGroupMember : MonoBehaviour {
    public UITexture icon;
    public UILabel labelName;
    public UILabel labelScore;
    public UILabel labelLv;
    public UILabel labelFC;

	void Start () {
        
	}

    void Update() {

    }

    public void UpdateMember(ArenaMemberInfo target)
    {
        icon.mainTexture = ResourceManager.LoadIcon(target.icon);
        labelName.text = target.name;
    }
}
