/*
 * Base for game objects that are plain C# classes rather than Unity components, with the same ID
 * registration as ObjectBase. OnDestroy does nothing here, so the Remove in
 * ObjectManager.DestroyGameObject is what unregisters these objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cs;
using static Document;

public abstract class NetObject : IObject
{
    protected long _id = 0;
    public long GetID() { return _id; }
    public void SetID(long id)
    {
        // The old key is dropped first so a re-ID'd object is not found under both IDs. An ID of 0
        // is logged, but the object is still registered under it.
        if (_id != 0) ObjectManager.s_GameObjects.Remove(_id);
        _id = id;
        if (GetID() == 0) Debug.LogError("error id == 0");
        ObjectManager.s_GameObjects[GetID()] = this;
    }

    public virtual void OnAddFileObject(Serialize s)
    {
    }

    public virtual void OnAddNetObject(Serialize s)
    {
        OnAddFileObject(s);
    }

    public virtual void OnSerialize(bool load, Serialize owner, SNode node)
    {
    }

    public virtual void ProcessNetMessage(Msg msg)
    {
    }

    public virtual void OnDestroy()
    {
    }

    public void SendMessage(string msgName)
    {
        Engine.Instance.SendMessage(msgName);
    }

    public void SendMessage(string msgName, System.Object msg)
    {
        Engine.Instance.SendMessage(msgName, msg);
    }

    public abstract int GetClassType();
}
