using UnityEngine;

/// <summary>
/// One gem hole of the equipment shown in UIDiamondSystemPanel: shows the gem set in it, and a
/// click opens the gem bag for that hole's gem type.
/// </summary>
public class EquipHoleInfo : MonoBehaviour
{
	public UITexture icon;
	private GameCard card;
	private int equipPos;
	private int holePos;
	private int holeType;
	private int diamondId;

	/// <summary>
	/// holeType is the equipment's slotN value (0 = no hole); diamondId 0 = empty.
	/// </summary>
	public void HoleInfomation(GameCard c, int equip_pos, int hole_pos, int hole_type, int diamond_id)
	{
		card = c;
		equipPos = equip_pos;
		holePos = hole_pos;
		holeType = hole_type;
		diamondId = diamond_id;
		if (icon != null)
		{
			icon.mainTexture = diamondId == 0 ? null : ResourceManager.LoadIcon(DataSet.GetItem(diamondId).icon);
		}
	}

	void OnClick()
	{
		if (card == null || holeType == 0)
		{
			return;
		}
		PopDiamBag.diamtype = holeType;
		PopDiamBag.Open(card, equipPos, holePos, diamondId);
	}
}
