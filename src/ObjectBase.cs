/*
 * Base for game objects that are Unity components, registered in ObjectManager.s_GameObjects under
 * their ID the same way as NetObject. OnDestroy doubles as Unity's destroy message, so when
 * GameObject.Destroy removes the object, Unity calls it and the ID is dropped from the registry.
 */
using System.Collections.Generic;
using UnityEngine;
using cs;
using static Document;

public abstract class ObjectBase : MonoBehaviour, IObject
{
    protected long _id = 0;
    public long GetID() { return _id; }
    public void SetID(long id)
    {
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
        ObjectManager.s_GameObjects.Remove(this.GetID());
    }

    public abstract int GetClassType();
}
