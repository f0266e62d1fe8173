/*
 * A panel for breaking equipment into kn. Start builds one EquipToBroken tile per equipment stack
 * and wires the back and break buttons. Tiles record chosen counts in eq2brokdic and add to
 * cangetkn. OnBroken sends the selection to the server, and OnBrokenEquipsAck reports the result,
 * resets the totals and rebuilds the tiles. Open and Close keep a single panel in the static
 * Instance.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class EquipBroken : MonoBehaviour
{


		public GameObject fatheer;
		public GameObject son;
		private List<EquipToBroken> etbobj = new List<EquipToBroken> ();
		public UIImageButton backbtn;
		public UIImageButton brokenbtn;
		/// <summary>
		/// Keys are item ids and values the number chosen; tiles remove a key when its count drops
		/// to 0.
		/// </summary>
		public Dictionary<int,int> eq2brokdic = new Dictionary<int, int> ();
		public UILabel wouldgetdiamp;
		public UILabel diamp;
		/// <summary>
		/// Running kn total of the current selection, kept up by the tiles and reset after a
		/// successful break.
		/// </summary>
		public int cangetkn = 0;
		void Start ()
		{
				UIEventListener.Get (backbtn.gameObject).onClick = OnBack;
				UIEventListener.Get (brokenbtn.gameObject).onClick = OnBroken;
				CreateEquipBag ();
				EqBrokenInfo();
		}
		void Update ()
		{
				
		}

		void OnBack (GameObject go)
		{
				EquipBroken.Close ();
		}
		//分解装备
		public void OnBroken (GameObject go)
		{
		
				List<int> p = new List<int> ();
				List<int> n = new List<int> ();
				p.Clear ();
				n.Clear ();
				var q = GamePlayer.LocalPlayer.Package.items.Length;
				// Only keys 1 to items.Length are collected, so ids and counts go out in ascending
				// id order.
				for (int i = 0; i < q; i++) {
						if (eq2brokdic.ContainsKey (i + 1)) {
								p.Add (i+1);
								n.Add (eq2brokdic [i +1 ]);
						}
					
				}
				// p and n are filled together, so m is their count; 0 means nothing is chosen, and
				// a dialog opens instead of sending.
				int m = p.Count == n.Count ? p.Count : 0;
				if (m == 0) {
						UIDialog.Open (DataSet.text ("ui_not_select_eq"));
						return;
				}
				// The waiting UI stays up until OnBrokenEquipsAck hides it.
				Engine.ShowWaitingUI ();
				GamePlayer.Msg_c2s_BreakEquip eqm = new GamePlayer.Msg_c2s_BreakEquip ();
				eqm.equips = p.ToArray ();
				eqm.numbers = n.ToArray ();
				Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), 77, eqm);
				
				
		}
		//创建装备背包
		public void CreateEquipBag ()
		{
				// Old tiles are destroyed first, so a rebuild after breaking shows the current
				// stacks.
				if (etbobj.Count != 0) {
						for (int i=0; i<etbobj.Count; i++) {
								var obj = etbobj [i];
								GameObject.Destroy (obj.gameObject);
						}
						etbobj.Clear ();
				}
		
				var Eqlist = UILaboratory.IDN (2);
				var count = Eqlist.Count;
				for (int i = 0; i < count; i++) {
			
						var go = NGUITools.AddChild (fatheer, son);
						var etb = go.GetComponent<EquipToBroken> ();
						// Four tiles per row, 140 apart: i=5 lands at (-70, -5).
						etb.transform.localPosition = new Vector3 (-210 + i % 4 * 140, 135 - i / 4 * 140, 0);
						etb.index = Eqlist [i].id;
						etb.equipid = DataSet.GetItem (Eqlist [i].id).arg1;
						etb.EquipInfo ();
						etbobj.Add (etb);
						// With fewer than eight stacks, drag-scrolling is turned off on each tile.
						if (count < 8) {
								var uisv = etb.GetComponent<UIDragScrollView> ();
								uisv.enabled = false;
						}
				}
		}

		public void EqBrokenInfo ()
		{
				diamp.text = string.Format ("{0}", GamePlayer.LocalPlayer.kn);
				wouldgetdiamp.text = string.Format (DataSet.text ("ui_can_get_kn_1"), 0);
		}

		public void OnBrokenEquipsAck (Msg msg)
		{
				Engine.HideWaitingUI ();
				var result = msg.BodyToObject<GamePlayer.Msg_s2c_BreakEquipAck> ();
				if (string.IsNullOrEmpty (result.error)) {
						// cangetkn is read for the message before it is reset below.
						UIDialog.Open (string.Format (DataSet.text ("ui_broken_success_get_1"), cangetkn));
						diamp.text = string.Format ("{0}", GamePlayer.LocalPlayer.kn);
						EqBrokenInfo();
						cangetkn=0;
						CreateEquipBag ();
						eq2brokdic.Clear ();
			
						
			
				} else {
						UIDialog.Open (DataSet.GetErrorString (result.error));
				}
		}
		public static EquipBroken Instance;
		
		public static EquipBroken Open ()
		{
			
				// A second Open returns the existing panel instead of adding another.
				if (Instance != null) {
						return Instance;
				}
				Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject,
			                              Resources.Load ("EquipBrokenPanel") as GameObject).GetComponent<EquipBroken> ();
				return Instance;
		}
		
		public static void Close ()
		{
				if (Instance == null) {
						return;
				}
				GameObject.Destroy (Instance.gameObject);
				Instance = null;
		}
}
