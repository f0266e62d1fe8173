/*
 * Static publish/subscribe hub keyed by EMessage. AddMessage overloads register typed callbacks in
 * one shared dictionary of delegate lists. PostMessage calls every callback registered for a
 * message with the given arguments through DynamicInvoke. RemoveMessage unregisters callbacks. A
 * callback receives a post only if it was registered before that post.
 */
using System.Collections.Generic;
using UnityEngine;


public class MessageCenter
{
	/// <summary>
	/// 不用申明
	/// </summary>
	public delegate void MessageDelegate();

	public delegate void MessageDelegate<T1>(T1 param1);

	public delegate void MessageDelegate<T1, T2>(T1 param1, T2 param2);

	public delegate void MessageDelegate<T1, T2, T3>(T1 param1, T2 param2, T3 param3);

	/// <summary>
	/// Each key maps to its listeners in registration order, and Remove deletes a key as soon as
	/// its list is empty.
	/// </summary>
	private static Dictionary<EMessage, List<System.Delegate>> delegateList = new Dictionary<EMessage, List<System.Delegate>>();

	public static void PostMessage(EMessage msg, params object[] args)
	{
		ClearEmpty();
		if (delegateList.ContainsKey(msg))
		{
			// The loop runs over a copy, so handlers that add or remove listeners during dispatch
			// do not break it. Any exception, including one from a wrong argument count or type,
			// is logged, and the remaining listeners still run.
			foreach (System.Delegate del in delegateList[msg].ToArray())
			{
				if (del != null)
				{
					try
					{
						del.DynamicInvoke(args);
					}
					catch
					{
						Debug.LogError("发送消息错误，参数不匹配！" + msg.ToString());
					}
				}
			}
		}
	}

	public static void AddMessage(EMessage msg, MessageDelegate del)
	{
		Add(msg, del);
	}

	public static void AddMessage<T1>(EMessage msg, MessageDelegate<T1> del)
	{
		Add(msg, del);
	}

	public static void AddMessage<T1, T2>(EMessage msg, MessageDelegate<T1, T2> del)
	{
		Add(msg, del);
	}

	public static void AddMessage<T1, T2, T3>(EMessage msg, MessageDelegate<T1, T2, T3> del)
	{
		Add(msg, del);
	}

	private static void Add(EMessage msg, System.Delegate messageDelegate)
	{
		ClearEmpty();
		if (messageDelegate == null)
		{
			return;
		}
		if (!delegateList.ContainsKey(msg))
		{
			delegateList.Add(msg, new List<System.Delegate>());
		}
		// Equal delegates, meaning the same method on the same target, are stored only once.
		if (!delegateList[msg].Contains(messageDelegate))
		{
			delegateList[msg].Add(messageDelegate);
		}
	}
	public static void RemoveMessage(EMessage msg, MessageDelegate del)
	{
		Remove(msg, del);
	}
	
	public static void RemoveMessage<T1>(EMessage msg, MessageDelegate<T1> del)
	{
		Remove(msg, del);
	}
	
	public static void RemoveMessage<T1, T2>(EMessage msg, MessageDelegate<T1, T2> del)
	{
		Remove(msg, del);
	}
	
	public static void RemoveMessage<T1, T2, T3>(EMessage msg, MessageDelegate<T1, T2, T3> del)
	{
		Remove(msg, del);
	}

	private static void Remove(EMessage msg, System.Delegate del)
	{
		if (delegateList.ContainsKey(msg))
		{
			delegateList[msg].Remove(del);
			if (delegateList[msg].Count == 0)
			{
				delegateList.Remove(msg);
			}
		}
	}

	private static void ClearEmpty()
	{
		// Removes one null entry and then restarts from the top, because the enumerators cannot
		// continue after the list changes.
		foreach (KeyValuePair<EMessage, List<System.Delegate>> kv in delegateList)
		{
			foreach (System.Delegate del in kv.Value)
			{
				if (del == null)
				{
					kv.Value.Remove(null);
					ClearEmpty();
					return;
				}
			}
		}
	}
}
