// The server stand-in's tasks (GamePlayer 28 → 29, 30 → 31), daily sign-in (the tasks of show type
// 5) and guide ends (51 → 52). A task's script and args say when it is done:
//   "level" N   the player's level is N or more;  "pass" L  level L cleared;  "guide" G  guide G ended;
//   "friends" N  N friends or more;        "spend" N   N diamonds spent or more;
//   "sign"  the first sign-in day not yet taken, once a day; any other (top-up tasks) never.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;

namespace GameServer
{
	public static class TaskHandler
	{
		public static bool Handle(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_GetTaskList:
				{
					GamePlayer.Msg_c2s_GetTaskList req = msg.BodyToObject<GamePlayer.Msg_c2s_GetTaskList>();
					GamePlayer.Msg_s2c_GetTaskListAck ack = new GamePlayer.Msg_s2c_GetTaskListAck();
					ack.show_type = req.show_type;
					ack.task = List(p, req.show_type, req.all).ToArray();
					ack.time = Social.Now();
					s.Send(p.Id, (int)P.eMT_s2c_GetTaskListAck, ack);
					return true;
				}
				case P.eMT_c2s_GetTaskReward:
				{
					GamePlayer.Msg_c2s_GetTaskReward req = msg.BodyToObject<GamePlayer.Msg_c2s_GetTaskReward>();
					GamePlayer.Msg_s2c_GetTaskRewardAck ack = new GamePlayer.Msg_s2c_GetTaskRewardAck();
					ack.taskId = req.taskId;
					ack.result = Reward(s, p, req.taskId) ? 1 : 0;
					s.Send(p.Id, (int)P.eMT_s2c_GetTaskRewardAck, ack);
					return true;
				}
				case P.eMT_c2s_NotifyGuideEnd:
				{
					GamePlayer.Msg_sync_Guide req = msg.BodyToObject<GamePlayer.Msg_sync_Guide>();
					if (req.guide_id < 1 || req.guide_id > p.Guides.Length)
						return false;
					p.Guides[req.guide_id - 1] = true;
					s.Send(p.Id, (int)P.eMT_s2c_NotifyGuideEndAck, req);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The tasks of one show type in table order; without all, the taken ones and those whose
		/// preTaskId is not taken yet are left out.
		/// </summary>
		public static List<GamePlayer.TaskData> List(Player p, int showType, bool all)
		{
			List<GamePlayer.TaskData> list = new List<GamePlayer.TaskData>();
			foreach (config_task t in DataSet.task)
			{
				if (t.showType != showType)
					continue;
				int state = State(p, t);
				if (!all && (state == (int)task_state.TASK_STATE_DONE || (t.preTaskId != 0 && !p.TasksDone.Contains(t.preTaskId))))
					continue;
				GamePlayer.TaskData d = new GamePlayer.TaskData();
				d.id = t.id;
				d.state = state;
				d.progress = Progress(p, t);
				list.Add(d);
			}
			return list;
		}

		/// <summary>
		/// CheckNewInfoAck's flags: a task of TaskPanel's tabs (show types 0-4) to take, a sign-in day to take.
		/// </summary>
		public static void NewInfo(Player p, GamePlayer.Msg_s2c_CheckNewInfoAck ack)
		{
			ack.new_task = DataSet.task.Exists(t => t.showType >= 0 && t.showType <= 4 && State(p, t) == (int)task_state.TASK_STATE_READY);
			ack.new_login = DataSet.task.Exists(t => t.showType == (int)TaskShowType.ONLY_1 && State(p, t) == (int)task_state.TASK_STATE_READY);
		}

		public static int State(Player p, config_task t)
		{
			if (p.TasksDone.Contains(t.id))
				return (int)task_state.TASK_STATE_DONE;
			return Done(p, t) ? (int)task_state.TASK_STATE_READY : (int)task_state.TASK_STATE_UNavailabel;
		}

		static bool Done(Player p, config_task t)
		{
			int n;
			int.TryParse(t.args, out n);
			switch (t.script ?? string.Empty)
			{
				case "level":
					return p.Level >= n;
				case "pass":
					return n >= 1 && n <= p.Score.Length && p.Score[n - 1] > 0;
				case "guide":
					return n >= 1 && n <= p.Guides.Length && p.Guides[n - 1];
				case "friends":
					return p.Friends.Count >= n;
				case "spend":
					return p.SpentDiamonds >= n;
				case "sign":
					if (p.LastSign.Date == DateTime.Today)
						return false;
					config_task first = DataSet.task.Find(x => x.showType == t.showType && x.script == "sign" && !p.TasksDone.Contains(x.id));
					return first == t;
			}
			return false;
		}

		static string Progress(Player p, config_task t)
		{
			int n;
			int.TryParse(t.args, out n);
			int have = -1;
			if (t.script == "level")
				have = p.Level;
			else if (t.script == "friends")
				have = p.Friends.Count;
			else if (t.script == "spend")
				have = p.SpentDiamonds;
			if (have < 0)
				return State(p, t) == (int)task_state.TASK_STATE_UNavailabel ? "0/1" : "1/1";
			return string.Format("{0}/{1}", Math.Min(have, n), n);
		}

		/// <summary>
		/// A ready task gives its exp, items and card once.
		/// </summary>
		public static bool Reward(Session s, Player p, int taskId)
		{
			config_task t = DataSet.GetTask(taskId);
			if (t == null || State(p, t) != (int)task_state.TASK_STATE_READY)
				return false;
			p.TasksDone.Add(t.id);
			if (t.script == "sign")
				p.LastSign = DateTime.Now;
			Purse.Give(s, p, t.item1, t.num1);
			Purse.Give(s, p, t.item2, t.num2);
			Purse.Give(s, p, t.item3, t.num3);
			Purse.Give(s, p, t.item4, t.num4);
			if (t.cardId != 0)
				Social.GiveCard(s, p, t.cardId, t.cardStar);
			LevelHandler.AddPlayerExp(s, p, t.exp);
			return true;
		}
	}
}
