/*
 * Loads a card model by resource name as a coroutine. It tries Resources under "Cards/" first, and
 * otherwise reads an asset bundle file from the local data path. It instantiates the bundle's main
 * asset and hands the instance to the callback. A static set of names currently loading keeps two
 * bundle loads of the same name from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
public class ActorCreateHelper
{
    public delegate void delegateLoadFinish(GameObject go);
    static HashSet<string> loadRefCount = new HashSet<string>();

    public static IEnumerator LoadActorModel(string res, delegateLoadFinish onLoadFinish)
    {
        string full_path = "Cards/" + res;
        GameObject resObject = Resources.Load<GameObject>(full_path);
        if (resObject != null)
        {
            onLoadFinish(GameObject.Instantiate(resObject) as GameObject);
            yield break;
        }

        //在统一的任务队列下等待资源卸载，可能另外一个模型还在使用，不能立即卸载。
        while (loadRefCount.Contains(res))
        {
            yield return null;
        }

        // Waiting until the name leaves the set, then adding it, serializes bundle loads per name.
        // Both the read-failure path and the normal end remove it again so waiters can proceed.
        loadRefCount.Add(res);

        Debug.Log(Engine.local_datapath + full_path + ".unity3d");

        AssetBundleCreateRequest crcLocalBundle = null;
        try
        {
            crcLocalBundle = AssetBundle.CreateFromMemory(File.ReadAllBytes(Engine.local_datapath + full_path + ".unity3d"));
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            loadRefCount.Remove(res);
            yield break;
        }

        yield return crcLocalBundle;

        GameObject cardObject = GameObject.Instantiate(crcLocalBundle.assetBundle.mainAsset) as GameObject;

        // Unload(false) releases the bundle while the instantiated card object stays alive.
        crcLocalBundle.assetBundle.Unload(false);
        onLoadFinish(cardObject);
        loadRefCount.Remove(res);
    }
}
