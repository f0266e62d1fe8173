/*
 * Turns a set of game objects into JSON and back, in three forms that differ in how object
 * references are written and how objects are found on load. Each serializer collects objects in
 * Objects and writes per-object type records and per-object data nodes in that order. It hands
 * each object's node to the object's OnSerialize with a load flag, and objects call SaveLinkID and
 * ResolveLinkID to store references to one another. The network form links by object ID, the file
 * form by 1-based position in Objects, and the sync form only refreshes objects that already
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using cs;


public abstract class Serialize
{
    /// <summary>
    /// Holds the objects in the order they are written. File link IDs and the pairing of type
    /// records with data nodes both depend on this order.
    /// </summary>
    public List<IObject> Objects;
    public abstract long SaveLinkID(IObject go);
    public abstract IObject ResolveLinkID(long linkId);

    public Serialize()
    {
        Objects = new List<IObject>();
    }

    public virtual void AddObject(IObject no) { Objects.Add(no); }

    /// <summary>
    /// Destroys every collected object through the object manager and empties the list, so the
    /// serializer can be reused.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < Objects.Count; ++i)
        {
            ObjectManager.DestroyGameObject(Objects[i]);
        }
        Objects.Clear();
    }
}

public class NetSerialize : Serialize
{
    public NetSerialize()
    {
    }

    public override void AddObject(IObject go)
    {
        base.AddObject(go);
        // Called after the object is already in the list, so the object can add further objects to
        // this serializer.
        go.OnAddNetObject(this);
    }

    public override long SaveLinkID(IObject go)
    {
        // Network links are the objects' own IDs, with 0 standing for no object.
        if (go != null)
            return go.GetID();
        return 0;
    }

    public override IObject ResolveLinkID(long linkId)
    {
        if (ObjectManager.s_GameObjects.ContainsKey(linkId))
        {
            return ObjectManager.s_GameObjects[linkId];
        }

        return null;
    }

    /// <summary>
    /// Runs in two passes so that every object exists, with its ID set, before any object reads its
    /// data. A reference resolved in the second pass can therefore point to an object that appears
    /// later in the list. The second pass pairs data node i with Objects[i], which lines up only
    /// while the first pass appended the objects in file order.
    /// </summary>
    void Load(Document.SNode root)
    {

        Document.SNode[] ts = root.getChildren("classTypes");
        Document.SNode[] nn = root.getChildren("objects");

        for (int i = 0; i < ts.Length; ++i)
        {
            Document.SNode n = ts[i];
            long objectId = n.get("__id", 0L);
            IObject no = ObjectManager.Find<IObject>(objectId);
            if (no == null)
            {
                // No live object has this ID, so one is created from the stored class type.
                no = ObjectManager.CreateGameObject((int)n.get("__type", 0));
            }
            Objects.Add(no);
            no.SetID(objectId);
        }

        for (int i = 0; i < nn.Length; ++i)
        {
            Document.SNode n = nn[i];
            IObject no = Objects[i];
            no.OnSerialize(true, this, n);
        }
    }

    public string toJSONString()
    {
        JSDocument.JSNode root = new JSDocument.JSNode("root");
        int idx = 0;
        Document.SNode[] ts = root.putChildren("classTypes", Objects.Count);
        foreach (IObject no in Objects)
        {
            Document.SNode ct = ts[idx++];
            ct.put("__id", no.GetID());
            ct.put("__type", no.GetClassType());
        }

        Document.SNode[] nn = root.putChildren("objects", Objects.Count);
        idx = 0;
        foreach (IObject no in Objects)
        {
            Document.SNode n = nn[idx++];
            no.OnSerialize(false, this, n);
        }

        return root.toJSONString();
    }

    public void fromJSONString(string jsString)
    {
        JSDocument.JSNode root = new JSDocument.JSNode("root", jsString);
        Load(root);
    }
}

// 同步数据
public class SyncSerialize : Serialize
{
    public SyncSerialize()
    {
    }

    public override void AddObject(IObject go)
    {
        if (go != null)
        {
            base.AddObject(go);
        }
    }

    public override long SaveLinkID(IObject go)
    {
        if (go != null)
            return go.GetID();
        return 0;
    }

    public override IObject ResolveLinkID(long linkId)
    {
        return ObjectManager.Find<IObject>(linkId);
    }

    /// <summary>
    /// Objects are matched by the __id read from each object node. Only objects the object manager
    /// already knows are updated and kept; unknown ids are logged and skipped.
    /// </summary>
    public void formJSONString(string jsString)
    {
        Document.SNode root = new JSDocument.JSNode("root", jsString);
        Document.SNode[] nn = root.getChildren("objects");

        foreach (Document.SNode n in nn)
        {
            long objectId = n.get("__id", 0L);
            IObject no = ObjectManager.Find<IObject>(objectId);
            if (no != null)
            {
                no.OnSerialize(true, this, n);
                Objects.Add(no);
            }
            else
            {
                Debug.LogWarning("SyncSerialize Not Object For Id:" + objectId);
            }
        }
    }
}

// 存档文件
public class FileSerialize : Serialize
{
    /// <summary>
    /// Maps each added object to its 1-based position in Objects, which serves as its file link ID.
    /// </summary>
    protected Dictionary<IObject, int> IndexMap;

    public FileSerialize()
    {
        IndexMap = new Dictionary<IObject, int>();
    }

    public override void AddObject(IObject go)
    {
        if (go != null)
        {
            base.AddObject(go);
            // Count is taken after the add, so the first object gets 1 and 0 stays free to mean no
            // link.
            IndexMap.Add(go, Objects.Count);
            go.OnAddFileObject(this);
        }
    }

    public override long SaveLinkID(IObject go)
    {
        if (go != null && IndexMap.ContainsKey(go))
            return IndexMap[go];

        return 0;
    }

    public override IObject ResolveLinkID(long linkId)
    {
        // Inverse of the index map: link 1 gives Objects[0] and link 3 gives Objects[2]. A link of
        // 0 or less gives null.
        if (linkId > 0)
            return Objects[(int)(linkId - 1)];
        else
            return null;
    }

    public string toJSONString()
    {

        JSDocument.JSNode root = new JSDocument.JSNode("root");
        int[] ts = new int[Objects.Count];
        int idx = 0;
        foreach (IObject no in Objects)
        {
            ts[idx++] = no.GetClassType();
        }
        root.put("classTypes", ts);

        Document.SNode[] nn = root.putChildren("objects", Objects.Count);
        idx = 0;
        foreach (IObject no in Objects)
        {
            no.OnSerialize(false, this, nn[idx++]);
        }

        return root.toJSONString();
    }

    public void fromJSONString(string str)
    {
        JSDocument.JSNode root = new JSDocument.JSNode("root", str);

        Document.SNode[] nn = root.getChildren("objects");

        // Every object is created from the class type list before any data is read, so references
        // by position resolve during the second loop.
        int[] cs = root.get("classTypes", new int[] { });
        foreach (int classType in cs)
        {
            IObject no = ObjectManager.CreateGameObject(classType);
            Objects.Add(no);
        }

        for (int i = 0; i < nn.Length; ++i)
        {
            Document.SNode n = nn[i];
            IObject no = Objects[i];
            no.OnSerialize(true, this, n);
        }
    }
}
