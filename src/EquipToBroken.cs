/*
 * One equipment stack in the break panel. A click adds one to the chosen count, holding the press
 * keeps adding at a rising pace, and the delete button takes one away. Every change updates
 * selectnum, the shared eq2brokdic entry and EquipBroken's cangetkn, so EquipBroken.Instance must
 * exist. index is the item id and equipid the item's arg1, both set by EquipBroken before
 * EquipInfo.
 */
using UnityEngine;


public class EquipToBroken : MonoBehaviour
{

		public UIButton deletebtn;
		public UITexture icon;
		public UILabel num;
		public int index;
		public int equipid;
		/// <summary>
		/// Kept between 0 and the owned count of item index.
		/// </summary>
		private int selectnum;
		private float alltime = 0;
		private float time = 0;
		private bool cld;
		private float speed = 0.1f;
	
		void Start ()
		{
				UIEventListener.Get (deletebtn.gameObject).onClick = OnDel;
		}

		void Update ()
		{
				if (cld) {
						alltime += Time.deltaTime;
						time += Time.deltaTime;
						// The first repeat comes once time passes 1 + speed; time is then set to
						// 1, so later repeats come every speed seconds.
						if (time > 1f + speed && selectnum < GamePlayer.LocalPlayer.Package.ItemNumber (index)) {
								EquipBroken.Instance.cangetkn += DataSet.GetEquip (equipid).kn;
								selectnum ++;
								EquipBroken.Instance.eq2brokdic [index] = selectnum;
								Commom.Debug (EquipBroken.Instance.cangetkn);
								time = 1f;
						}
						// speed drops by 0.015 on every frame where the whole-second part of
						// alltime is a multiple of 3, so repeats speed up from 3 s on.
						if (alltime > 1f && (int)alltime % 3 == 0 && speed > 0) {
								speed -= 0.015f;
						}
						num.text = string.Format( "{0}/{1}", selectnum, GamePlayer.LocalPlayer.Package.ItemNumber (index));
				}
		}

		public void EquipInfo ()
		{
				icon.mainTexture = ResourceManager.LoadIcon (DataSet.GetItem (index).icon);
				num.text = string.Format( "{0}/{1}", selectnum, GamePlayer.LocalPlayer.Package.ItemNumber (index));
		}

		private void OnDel (GameObject go)
		{
				// Removing one lowers cangetkn by the equip's kn; at 0 the dictionary entry is
				// removed, so OnBroken skips this item.
				if (selectnum > 0) {
						EquipBroken.Instance.cangetkn -= DataSet.GetEquip (equipid).kn;
						EquipBroken.Instance.wouldgetdiamp.text = string.Format (DataSet.text ("ui_can_get_kn_1"), EquipBroken.Instance.cangetkn);
						Commom.Debug (EquipBroken.Instance.cangetkn);
						selectnum--;
						num.text = string.Format( "{0}/{1}", selectnum, GamePlayer.LocalPlayer.Package.ItemNumber (index));
						if (!EquipBroken.Instance.eq2brokdic.ContainsKey (index)) {
								EquipBroken.Instance.eq2brokdic.Add (index, selectnum);
				   if(selectnum==0)
						   {
								  	EquipBroken.Instance.eq2brokdic.Remove (index);
						   }
						} else {
								EquipBroken.Instance.eq2brokdic [index] = selectnum;
				   if(selectnum==0)
						   {
								EquipBroken.Instance.eq2brokdic.Remove (index);
						   }
						}
			            
			
			
				}
		}

		private void OnClick ()
		{
				// Selection is capped at the owned count.
				if (selectnum < GamePlayer.LocalPlayer.Package.ItemNumber (index)) {
						EquipBroken.Instance.cangetkn += DataSet.GetEquip (equipid).kn;
						EquipBroken.Instance.wouldgetdiamp.text = string.Format (DataSet.text ("ui_can_get_kn_1"), EquipBroken.Instance.cangetkn);
						Commom.Debug (EquipBroken.Instance.cangetkn);
						selectnum++;
						num.text = string.Format( "{0}/{1}", selectnum, GamePlayer.LocalPlayer.Package.ItemNumber (index));
						if (!EquipBroken.Instance.eq2brokdic.ContainsKey (index))
								EquipBroken.Instance.eq2brokdic.Add (index, selectnum);
						else
								EquipBroken.Instance.eq2brokdic [index] = selectnum;
		    
				}
				
		}

		private void OnPress (bool p)
		{
				if (p) {
						cld = true;
				} else {
						// The gain label is refreshed on release, because Update's repeats only
						// change cangetkn.
						EquipBroken.Instance.wouldgetdiamp.text = string.Format (DataSet.text ("ui_can_get_kn_1"), EquipBroken.Instance.cangetkn);
						cld = false;
						time = 0;
						alltime = 0;
						speed = 0.1f;
			   
				}
		}
}
