/*
 * Owns the global ID-to-object registry and the counter that hands out IDs. It creates objects
 * through Factory.Create and destroys them in one of two ways, depending on whether they are Unity
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using cs;

public class ObjectManager
{
    public static Dictionary<long, IObject> s_GameObjects = new Dictionary<long, IObject>();
	/// <summary>
	/// Counter for locally created IDs. Each creation pre-increments it, so the first object gets
	/// one above this start value.
	/// </summary>
	public static long s_local_id = 4026531840L;

    public static IObject CreateGameObject(int classType)
    {
        IObject no =  Factory.Create(classType);
        if (no == null)
        {
            Debug.LogWarning("CreateGameObject " + classType + " NULL!");
            return null;
        }
        // Any ID already in the registry is skipped, for example one assigned through SetID
        // elsewhere, so a new object never overwrites an existing entry.
        do
        {
            s_local_id++;
        }
        while (s_GameObjects.ContainsKey(s_local_id) == true );

		no.SetID(s_local_id);
		return no;
	}

	public static  void DestroyGameObject(IObject no)
    {
		if( no == null || !s_GameObjects.ContainsKey(no.GetID()) ) return;

        ObjectBase ob = no as ObjectBase;
        if (ob != null) // 是脚本的情况下马上销毁，因为脚本需要立刻清理数据
        {
            GameObject.Destroy(ob.gameObject);
        }
        else
        {   
		    no.OnDestroy();
        }
		s_GameObjects.Remove(no.GetID());
	}

	/// <summary>
	/// Returns null both when the ID is unknown and when the stored object is not a T.
	/// </summary>
	public static T Find<T>(long id) where T : class, IObject
    {
        if (s_GameObjects.ContainsKey(id))
        {
            return s_GameObjects[id] as T;
        }

		return null;
    }
}
