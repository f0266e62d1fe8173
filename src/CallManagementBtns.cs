/*
 * One button of the union management menu. BtnInfo sets its caption from a state code 0 to 6 and
 * stores the code, and a click uses that code to open the matching union sub-panel and close the
 * menu, so BtnInfo must run before clicks do anything.
 */
using UnityEngine;

public class CallManagementBtns : MonoBehaviour {
	
	public UISprite mark;
	public UILabel name;
	/// <summary>
	/// State code stored by BtnInfo; any code outside 1-6 makes a click do nothing.
	/// </summary>
	int st;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void BtnInfo(int state)
	{
		// The badge is hidden first so a reused button does not keep it; only code 1 turns it back
		// on, and only when there are pending applicants.
		mark.gameObject.SetActive(false);
		st = state;
		switch(state)
		{
		case 0:
			name.text = DataSet.text("ui_manage_union");
			break;
		case 1:
			name.text = DataSet.text("ui_join_application");
			if(UIUnion.Instance.applicants.Length != 0)
			{
				mark.gameObject.SetActive(true);
			}
			break;
		case 2:
			name.text = DataSet.text("ui_member_manage");
			break;
		case 3:
			name.text = DataSet.text("ui_union_notice");
			break;
		case 4:
			name.text = DataSet.text("ui_union_set");
			break;
		case 5:
			name.text = DataSet.text("ui_union_dismiss");
			break;
		case 6:
			name.text = DataSet.text("ui_union_money_manage");
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Receives NGUI's click message; code 0 only has a caption and no action.
	/// </summary>
	void OnClick()
	{
		switch(st)
		{
			case 0:
				break;
			case 1:
				UIUnion.Instance.partapplicantpanel.gameObject.SetActive(true);
				UIUnion.Instance.partapplicantpanel.CreateApplicantList();
				UnionManagementBtns.Close();
				break;
			case 2:
				UIUnion.Instance.partmembermanagepanel.gameObject.SetActive(true);
				UIUnion.Instance.partmembermanagepanel.CreateMemberManageList();
				UnionManagementBtns.Close();
				break;
			case 3:
				UIUnion.Instance.partalternoticepanel.gameObject.SetActive(true);
				UnionManagementBtns.Close();
			break;
			case 4:
				UIUnion.Instance.partunionsetpanel.gameObject.SetActive(true);
				UIUnion.Instance.partunionsetpanel.UnionSetInfo();
				UnionManagementBtns.Close();
				break;
			case 5:
				UIUnion.Instance.partdissolvepanel.gameObject.SetActive(true);
				UnionManagementBtns.Close();
				break;
			case 6:
				UIUnion.Instance.bank.gameObject.SetActive(true);
				UnionManagementBtns.Close();
				break;
			default:
				break;
		}
	}
}
