/*
 * Fills one union member row with the icon, the name, the level and a position title chosen from
 * the member's union rank 0 to 3.
 */
using UnityEngine;

public class CallMember : MonoBehaviour {
	
	public UITexture memberimage;//玩家形象
	public UILabel membername;//玩家姓名
	public BitmapFont memberlevel;//玩家等级
	public UILabel memberposition;//玩家职位
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void MemberInfo(GameUnion.MemberInfo gm)
	{
		memberimage.mainTexture = ResourceManager.LoadIcon(gm.pi.icon);
		membername.text = gm.pi.name;
		memberlevel.number = gm.pi.level;
		// A rank outside 0-3 leaves the previous title text unchanged.
		if(gm.level == 3)
		{
			memberposition.text = DataSet.text("ui_position_dj");
		}
		if(gm.level == 2)
		{
			memberposition.text = DataSet.text("ui_position_dz");
		}
		if(gm.level == 1)
		{
			memberposition.text = DataSet.text("ui_position_dw");
		}
		if(gm.level == 0)
		{
			memberposition.text = DataSet.text("ui_position_wz");
		}
	}
}
