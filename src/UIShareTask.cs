/*
 * Row for one player task. Init looks up the task config by id, shows its name and the two reward
 * items (item3/num3 and item4/num4) with icons from ResourceManager, and sets the claim button's
 * label and enabled state from the task state.
 */
using UnityEngine;

public class UIShareTask : MonoBehaviour {

    public UILabel condition ;
    public UITexture item1 ;
    public UILabel num1 ;
    public UITexture item2 ;
    public UILabel num2 ;

    public UIImageButton btnGet ;

    public UILabel labelGet ;

    public GamePlayer .TaskData taskData ;

	// Use this for initialization
    public void Init (GamePlayer.TaskData td)
    {
        taskData = td ;
        config_task task = DataSet .GetTask (td .id);
        Debug.Log (task .id);
        condition .text = task .name ;
        item1 .mainTexture = ResourceManager.LoadIcon(DataSet .GetItem (task.item3).icon);
        num1 .text = task .num3.ToString();
        item2 .mainTexture = ResourceManager.LoadIcon(DataSet .GetItem (task.item4).icon);
        num2 .text = task .num4.ToString ();

        // State 0 uses ui_no_finish, state 1 uses ui_get, and every other value uses ui_have_get.
        if( td .state == 0 ) 
        {
            labelGet .text = DataSet .text ("ui_no_finish");
        }
        else if( td .state == 1 ) 
        {
            labelGet .text = DataSet .text ("ui_get");
        }
        else 
        {
            labelGet .text = DataSet .text ("ui_have_get");
        }

        // The button is enabled only for state 1.
        btnGet .isEnabled = ( taskData .state == 1);
    }

    void Start () 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
	    
	}
}
