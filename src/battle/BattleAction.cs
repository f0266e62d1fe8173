/*
 * Playback steps for battle actions: each wraps an action, does its work in Start and reports
 * completion by returning true from Update. Move, ChangeTun and Summon keep running over several
 * frames, while BattleResult finishes on its first Update.
 */
using UnityEngine;

namespace battle
{
	public class PlayAction_Back : PlayAction
	{
		/// <summary>
		/// Only applies its action at start; completion is left to the base Update.
		/// </summary>
		public PlayAction_Back(GameMap map, Action ma):base(map, ma)
		{
		}
		
		public override void Start()
		{
			base.Start();
			_action.Apply();
		}
	}
	
	public class PlayAction_BattleResult : PlayAction
	{
		BattleResultAction action;
		public PlayAction_BattleResult(GameMap mgr, BattleResultAction sa):base(mgr, sa)
		{
			action = sa;
		}
		
		public override void Start()
		{
			base.Start();
			UIPanelBattler.Instance.Hide();
			
			// Outside video playback, a hand-controlled map compares the local player's group with
			// the winner, and any other map treats winner 0 as success.
			if (GameMap.video == null)
			{
				GameMapHand a = GameMap.Instance as GameMapHand;
				if (a != null)
				{
					if (a.LocalPlayerGroup.group_id == action.winner)
					{
						UIPanelBattleSuccess.Show(action);
					}else{
						UIPanelBattleFailed.Instance.gameObject.SetActive(true);
					}
				} else {
					if (action.winner == 0)
					{
						UIPanelBattleSuccess.Show(action);
					}else{
						UIPanelBattleFailed.Instance.gameObject.SetActive(true);
					}
				}
				GameMap.Instance.OnShowBattleResult(action);
			} else {
				UIPanelBattleVideo.Instance.gameObject.SetActive(true);
			}
		}
		
		public override bool Update()
		{
			base.Update();
			return true;
		}
	}
	
	public class PlayAction_FactoryUseSkill:PlayAction_UseSkill
	{
		public PlayAction_FactoryUseSkill(GameMap mgr, SkillAction sa):base(mgr, sa)
		{
		}
		
		public override void Start ()
		{
			// Set before base.Start so it is in place while the base start runs.
			camera_anim_disable = true;
			base.Start ();
			fly = false;
			// For fly target type 1 the hit window runs from 0 to the effect's hit interval.
			if (effect.flyTargetType == 1)
			{
				hitStartTime = 0f;
				hitEndTime = effect.hitInterval;
			}
		}
	}
	
	public class PlayAction_Move : PlayAction
	{
		MoveAction ac;
		GameBattler user;
		bool moveEnd;
		public PlayAction_Move(GameMap map, MoveAction ma):base(map, ma)
		{
			ac = ma;
		}
		
		public override void Start()
		{
			base.Start();
			_action.Apply();
			user = _manager.FindBattler(ac.user);
			// OnMoveEnd unsubscribes itself, so only the first move end is counted.
			user.onMoveEnd += OnMoveEnd;
			if (DataSet.world.client_camera_lock_move)
			{
				CameraControl.Instance.targetActor = user;
			}
		}
				
		void OnMoveEnd(GameBattler battler)
		{
			moveEnd = true;
			user.onMoveEnd -= OnMoveEnd;
		}
		
		public override bool Update()
		{
			base.Update();
			if (moveEnd)
				return true;
			return false;
		}
	}

	public class PlayAction_ChangeTun : PlayAction
	{
		public float delay_time = 1f;
		public PlayAction_ChangeTun(GameMap mgr, ChangeTunAction sa) : base(mgr, sa)
		{
		}
		
		public override void Start ()
		{
			base.Start ();
			_action.Apply();
			UITunAnim.Instance.StartAnim(_manager.GetGroup(_manager.PlayCamp));
		}
		
		public override bool Update()
		{
			base.Update();
			// Counts down from 1 s, so the step ends on the first frame after a second has passed
			// at any frame rate.
			delay_time -= Time.deltaTime;
			if (delay_time < 0f)
			{
				return true;
			}
			return false;
		}
	}

	public class PlayAction_Summon : PlayAction
	{
		private int _currentSummonIndex;
		private float _waitTimer;
		private long[] _actors;

		public PlayAction_Summon(GameMap mgr, Action ac) : base(mgr, ac)
		{
		}

		public override void Start ()
		{
			base.Start ();
			// Starting at -1 lets the pre-increment in summonNext reach index 0.
			_currentSummonIndex = -1;
			_actors = ((SummonAction)_action).actors;
			this.summonNext();
		}

		/// <summary>
		/// Summons the next non-zero actor id and points the camera at it; returns false once the
		/// list is used up. With [5, 0, 7], Start summons 5, the next tick skips 0 and summons 7,
		/// and the tick after ends the step.
		/// </summary>
		private bool summonNext()
		{
			while ((this._currentSummonIndex += 1) < this._actors.Length)
			{
				if (this._actors[this._currentSummonIndex] != 0L)
				{
					GameBattler battler = GameMap.Instance.Summon(this._actors[this._currentSummonIndex]);
					CameraControl.Instance.targetActor = battler;
					return true;
				}
			}
			return false;
		}

		public override bool Update()
		{
			base.Update();
			this._waitTimer += Time.deltaTime;
			// One summon per 0.5 s.
			if (this._waitTimer > 0.5f)
			{
				this._waitTimer = 0f;
				if (!this.summonNext())
				{
					return true;
				}
			}
			return false;
		}
	}
}
