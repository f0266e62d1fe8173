/*
 * Lets the player pick a union icon from a fixed grid of toggles and applies it to whichever of
 * the create-union or union-settings panels is open. Confirm copies the chosen icon into that
 * panel's image by reloading it through its texture name, then closes the popup.
 */
using UnityEngine;

/// <summary>
/// 选择各种icon的界面
/// </summary>
public class PopChangeIconPanel : MonoBehaviour 
{
    public UITexture[] icons;
    public UIToggle[] toggles;

    public UIImageButton quitbtn;
    public UIImageButton confirmbtn;

    public string selticon; // 选择的头像
    void Start()
    {
        UIEventListener.Get(quitbtn.gameObject).onClick = OnQuit;
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
    }

    void Update()
    {

    }

    public void IconInfo()
    {

    }

    public void OnQuit(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
    // 确定
    public void OnConfirm(GameObject go)
    {
        // Assumes at least 21 entries in both toggles and icons.
        for (int i = 0; i < 21; i++)
        {
            //创建联盟界面选择联盟头像界面
            if (toggles[i].value && UIUnion.Instance.partcreateunionpanel.gameObject.activeSelf)
            {
                Debug.Log(icons[i].mainTexture.name);
                UIUnion.Instance.partcreateunionpanel.unionimage.mainTexture = ResourceManager.LoadIcon(icons[i].mainTexture.name);
            }
            //设置界面选择联盟头像界面
            if (toggles[i].value && UIUnion.Instance.partunionsetpanel.gameObject.activeSelf)
            {
                UIUnion.Instance.partunionsetpanel.unionimage.mainTexture = ResourceManager.LoadIcon(icons[i].mainTexture.name);
            }
        }
        this.gameObject.SetActive(false);
    }

}
