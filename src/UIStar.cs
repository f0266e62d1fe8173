/*
 * Star result marker: Show activates it, shows the success or failure child, sets the widget alpha
 * to 0 and plays its TweenScale forward.
 */
using UnityEngine;


public class UIStar : MonoBehaviour
{
    public GameObject starSuccessed;//成功
    
    public GameObject starFailed;//失败
   
    

    // Use this for initialization
    void Start ()
    {
       
    }

    // Update is called once per frame
    void Update ()
    {
        
    }

    public void Show (bool successed, float delay)
    {
        gameObject.SetActive (true);

        // After each call, exactly one of the two children is active.
        starSuccessed.SetActive (successed);
        starFailed.SetActive (!successed);

        UIWidget logo = gameObject.GetComponent<UIWidget> ();
        logo.alpha = 0.0f;
        
        TweenScale tween = gameObject.GetComponent<TweenScale> ();
        tween.PlayForward();
    }

}
