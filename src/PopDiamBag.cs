/*
 * A diamond bag for one equipment slot of a card. Open stores the card, equipment slot, diamond
 * slot and current diamond id. Start lists items from UILaboratory.IDN(8) whose arg2 equals the
 * static diamtype. DelegateDiamOnEquip sends a Msg_c2s_LockDiamond carrying the static ItemID, and
 * OnDiamToken sends one with id 0; both show the waiting UI and neither hides it. Close resets
 * both statics and destroys the single instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopDiamBag : MonoBehaviour
{

		public GameObject father;
		public GameObject son;
		public UIImageButton backbtn;
		public UIImageButton diamtoken;
		private List<CallProps> PropsObj = new List<CallProps> ();
		private GameCard card;
		private int eqpos;
		private int soltpos;
		private int diamondid;
		/// <summary>
		/// Static, so diamtype must be set before Start runs and ItemID before DelegateDiamOnEquip;
		/// both hold their values until Close.
		/// </summary>
		public static int diamtype = 0;
		public static int ItemID = 0;

		void Start ()
		{
				UIEventListener.Get (backbtn.gameObject).onClick = OnBack;

				UIEventListener.Get (diamtoken.gameObject).onClick = OnDiamToken;
				CreateDiam ();
				// The send-0 button works only when the slot already holds a diamond, that is, an
				// id above 0.
				if (diamondid > 0) {

						diamtoken.isEnabled = true;

				} else {
						diamtoken.isEnabled = false;
				}
		}
		void Update ()
		{


		}
		public void DelegateDiamOnEquip ()
		{
				Engine.ShowWaitingUI ();
				GameCard.Msg_c2s_LockDiamond dd = new GameCard.Msg_c2s_LockDiamond ();
				dd.equip_slot = eqpos;
				dd.diamond_slot = soltpos;
				dd.diamond_id = ItemID;
				Client.Instance.SendMessage (card.GetID (), 0, dd);
		}
		private void OnBack (GameObject go)
		{
				Close ();
		}

		public void OnDiamToken (GameObject go)
		{
				Engine.ShowWaitingUI ();
				GameCard.Msg_c2s_LockDiamond dd = new GameCard.Msg_c2s_LockDiamond ();
				dd.equip_slot = eqpos;
				dd.diamond_slot = soltpos;
				dd.diamond_id = 0;
				Client.Instance.SendMessage (card.GetID (), 0, dd);
				
		}

		public void CreateDiam ()
		{
				if (PropsObj.Count != 0) {
						for (int i=0; i<PropsObj.Count; i++) {
								var obj = PropsObj [i];
								GameObject.Destroy (obj.gameObject);
						}
						PropsObj.Clear ();
				}
				var currentendire = UILaboratory.IDN (8);
				var currentendire1 = new List<UILaboratory.IDAndNum> ();
				int count = currentendire.Count;
				for (int i = 0; i < count; i++) {
						if (DataSet.GetItem (currentendire [i].id).arg2 == diamtype) {
								currentendire1.Add (currentendire [i]);
						}
				}
		
				var m = currentendire1.Count;
				for (int i = 0; i < m; i++) {
						var go = NGUITools.AddChild (father, son);
						var fe = go.GetComponent<CallProps> ();
						// Five per row, 120 apart across and 110 down: i=6 sits at (-130, -10).
						fe.transform.localPosition = new Vector3 (-250 + i % 5 * 120, 100 - i / 5 * 110, 0);
						fe.index = currentendire1 [i].id;
						
						fe.PropsInfo ();
						PropsObj.Add (fe);
						// count is the size before the diamtype filter, so scrolling is turned off
						// only when the unfiltered list has fewer than twelve entries.
						if (count < 12) {
								var uisv = fe.GetComponent<UIDragScrollView> ();
								uisv.enabled = false;
						}
				}
		
		}
		public static PopDiamBag Instance;
		public static PopDiamBag Open (GameCard c, int e1, int s1,int id)
		{
				
				// When already open, the existing panel is returned and the new card, slots and id
				// are ignored.
				if (Instance != null) {
						return Instance;
				}
				Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject,
			                              Resources.Load ("CrystalBagPanel") as GameObject).GetComponent<PopDiamBag> ();
				Instance.card = c;
				Instance.eqpos = e1;
				Instance.soltpos = s1;
				Instance.diamondid = id;
				return Instance;
		}

		public static void Close ()
		{
				diamtype = 0;
				ItemID = 0;
				
				if (Instance == null) {
						return;
				}
				GameObject.Destroy (Instance.gameObject);
				Instance = null;
		}



}
