/*
 * Swaps between the normal and pushed sprites while the object is pressed, driven by the NGUI
 * OnPress message.
 */
using UnityEngine;

public class UIButtonState2 : MonoBehaviour
{
    public UISprite normal;
    public UISprite push;
    public UILabel text;
    
    void Start()
    {
    }

    void Update()
    {
    }

    void OnPress(bool state)
    {
        push.gameObject.SetActive(state);
        normal.gameObject.SetActive(!state);
    }
}
