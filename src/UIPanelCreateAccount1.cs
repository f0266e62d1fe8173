/*
 * Panel with name and password inputs and OK and Cancel buttons, created from UIList entry 19.
 * Both button handlers are empty, so only Open, Close and the single-instance bookkeeping do
 * anything.
 */
using UnityEngine;

public class UIPanelCreateAccount1 : MonoBehaviour
{
	public static UIPanelCreateAccount1 Instance;

	public UIInput inputName;
	public UIInput inputPassword;
	public UIImageButton btnOK;
	public UIImageButton btnCancel;

    
	void Start()
	{
		UIEventListener.Get(btnOK.gameObject).onClick = OnBtnOK;
		UIEventListener.Get(btnCancel.gameObject).onClick = OnBtnCancel;
	}

	void OnBtnOK(GameObject go)
	{

	}

	void OnBtnCancel(GameObject go)
	{

	}
    
	void Update()
	{
        
	}

    
	void OnDestroy()
	{
		// Clearing Instance lets the next Open call build a new panel instead of returning a
		// destroyed one.
		Instance = null;
	}

	public static UIPanelCreateAccount1 Open()
	{
		if (Instance != null)
			return Instance;

        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[19]).GetComponent<UIPanelCreateAccount1>();
		return Instance;
	}

	public static void Close()
	{
		if (Instance == null)
			return;

		Destroy(Instance.gameObject);
		Instance = null;
	}
}
