/*
 * Places one shared tooltip so that its pointer tag sits on a world point and its frame sits
 * beside it, sized to the text and clamped vertically to the screen. Open creates the single
 * instance under the first UIRoot, and Close destroys it.
 */
using UnityEngine;

public class UIPanelTip : MonoBehaviour
{
    public UILabel labelText;
    public UIWidget spriteTag;
    public UISprite spriteFrame;
    public UISprite spriteTagLeft;
    public UISprite spriteTagRight;
    float screen_height;

    void Awake()
    {        
        // UI-space height of the first UIRoot, used for the vertical clamp in SetTip.
        screen_height = UIRoot.list[0].activeHeight;
    }
    public void SetTip(bool toLeft, Vector3 world_position, string tip)
    {
        
        Vector3 position = transform.InverseTransformPoint(world_position);
        position.z = 0;

        labelText.text = tip;
        spriteFrame.height = labelText.height + 20;
        spriteTag.transform.localPosition = position;

        

        // With toLeft, the left tag stays and the frame goes 18 units to the right of the point.
        // Otherwise the right tag stays and the frame is placed so its right edge ends 19 units
        // left of the point.
        if (toLeft)
        {
            spriteTagRight.gameObject.SetActive(false);
        }
        else
        {
            spriteTagLeft.gameObject.SetActive(false);
        }
        // With an active height of 640 and a frame 60 high, y1 = -320 + 60 = -260 and y2 = 320.
        // The frame's y, raised by 10, is clamped to that range.
        int y1 = (int)-screen_height / 2 + spriteFrame.height; 
        int y2 = (int)screen_height / 2;  

        position.y += 10;
        position.y = Mathf.Clamp(position.y, y1, y2);


        if (toLeft)
        {
            position.x += 18;
        }
        else
        {
            position.x = position.x - spriteFrame.width - 19;
        }

        spriteFrame.transform.localPosition = position;

        // The label sits 10 units in and 10 down from the frame corner; this matches the 20 added
        // to the frame height.
        labelText.transform.localPosition = spriteFrame.transform.localPosition + new Vector3(10, -10, 0);    
    }

    public static UIPanelTip Instance;
    public static UIPanelTip Open()
    {
        if (UIPanelTip.Instance != null)
        {
            return UIPanelTip.Instance;
        }
        UIPanelTip.Instance = NGUITools.AddChild(UIRoot.list[0].gameObject, (GameObject)Resources.Load("PanelTip")).GetComponent<UIPanelTip>();
        return UIPanelTip.Instance;
    }
    public static void Close()
    {
        if (UIPanelTip.Instance != null)
        {
            GameObject.Destroy(UIPanelTip.Instance.gameObject);
            Instance = null;
        }
    }    
}
