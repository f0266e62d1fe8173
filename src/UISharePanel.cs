/*
 * Shows invite and share tasks with their reward buttons. Start asks the server for both task
 * lists. OnGetTaskListAck tells the replies apart by the show type of their first task, then
 * either fills the single share task or rebuilds the invite rows. Claiming a reward sends the task
 * id, and a result of 1 requests both lists again so the states refresh. Open and Close keep one
 * panel in Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Codeplex.Data;

public class UISharePanel : MonoBehaviour 
{
	public UIImageButton btnClose;
	public UIImageButton btnShareZone;
	public UIImageButton btnShareSession;
	public UILabel labelInviteNum;

	public UIShareTask taskShareZone;
	public UIGrid taskInviteRoot;
	public UIShareTask taskInvitePrefab;
	/// <summary>
	/// Invite rows built from the last invite list; ClearTask destroys them before a rebuild.
	/// </summary>
	private List<UIShareTask> tasks = new List<UIShareTask>();

	void Start ()
	{
		SendUpdateTaskState();
		UIEventListener.Get(btnClose.gameObject).onClick = OnClose;
		UIEventListener.Get(btnShareZone.gameObject).onClick = OnShareZone;
		UIEventListener.Get(btnShareSession.gameObject).onClick = OnShareSession;
		UIEventListener.Get(taskShareZone.btnGet.gameObject).onClick = OnGetTaskReward;
		labelInviteNum.text = string.Format(DataSet.text("ui_already_get_p_1"), GamePlayer.LocalPlayer.invite_friend_count);
	}

	void OnClose(GameObject go)
	{
		Close();
		MainTable.Open();
	}
	void OnShareZone(GameObject go)
	{
	}
	void OnShareSession(GameObject go)
	{
		UIDialog.Open("Key:" + GamePlayer.LocalPlayer.my_key);
	}

	public void OnRequestNewKeyAck(Msg msg)
	{
		Engine.HideWaitingUI();
	}

	/// <summary>
	/// Sends two list requests but shows the waiting UI once, so the first reply to arrive hides
	/// it.
	/// </summary>
	void SendUpdateTaskState()
	{
		GamePlayer.Msg_c2s_GetTaskList req = new GamePlayer.Msg_c2s_GetTaskList ();
		req.show_type = (int)SHOW_TYPE.invite;
		req.all = true;
		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, req);
		req = new GamePlayer.Msg_c2s_GetTaskList ();
		req.show_type = (int)SHOW_TYPE.share;
		req.all = true;
		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, req);
		Engine.ShowWaitingUI();
	}

	public void OnShareZoneAck(Msg msg)
	{
		Engine.HideWaitingUI();
		SendUpdateTaskState();
	}

	public void OnInviteFriendAck(Msg msg)
	{
		Engine.HideWaitingUI();
	}

	void ClearTask()
	{
		foreach(UIShareTask t in tasks)
			GameObject.Destroy(t.gameObject);
		tasks.Clear();
	}

	public void OnGetTaskListAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_GetTaskListAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskListAck>();
		// Treats the whole reply as share or invite based on task[0], which requires at least one
		// task in the reply.
		if(DataSet.GetTask(ack.task[0].id).showType == (int)SHOW_TYPE.share)
		{
			taskShareZone.Init(ack.task[0]);
			// The share button is enabled only while the share task's state is zero.
			btnShareZone.isEnabled = (ack.task[0].state == 0);
		}
		else
		{
			ClearTask();
			for(int i = 0; i < ack.task.Length; ++i)
			{
				UIShareTask t = NGUITools.AddChild(taskInviteRoot.gameObject, taskInvitePrefab.gameObject).GetComponent<UIShareTask>();
				t.Init(ack.task[i]);
				tasks.Add(t);
				UIEventListener.Get(t.btnGet.gameObject).onClick = OnGetTaskReward;
			}
			taskInviteRoot.repositionNow = true;
		}
		// The invite count is read from LocalPlayer again after each list reply.
		labelInviteNum.text = string.Format(DataSet.text("ui_already_get_p_1"), GamePlayer.LocalPlayer.invite_friend_count);
	}

	void OnGetTaskReward(GameObject go)
	{
		// Each reward button must be a direct child of its UIShareTask, because the task is found
		// through the button's parent.
		UIShareTask t = go.transform.parent.GetComponent<UIShareTask>();
		GamePlayer.Msg_c2s_GetTaskReward req = new GamePlayer.Msg_c2s_GetTaskReward();
		req.taskId = t.taskData.id;
		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, req);
		Engine.ShowWaitingUI();
	}

	public void OnGetTaskRewardAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_GetTaskRewardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskRewardAck>();
		// Only a result of 1 triggers a refresh; any other result leaves the lists as they are.
		if(ack.result == 1)
		{
			SendUpdateTaskState();
		}
	}

	void Update ()
	{
	
	}

	void OnDestroy()
	{
		Instance = null;
	}
	
	public static UISharePanel Instance;
	public static UISharePanel Open()
	{
		if(Instance != null) return Instance;
		Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[20]).GetComponent<UISharePanel>();
		return Instance;
	}
	
	public static void Close()
	{
		if(Instance != null)
		{
			GameObject.Destroy(Instance.gameObject);
			Instance = null;
		}
	}
}
