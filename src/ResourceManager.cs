/*
 * Loads textures and prefabs by path, trying built-in Resources first and then a .unity3d asset
 * bundle under Engine.local_datapath. LoadIcon and LoadTexture add the Icons/ or Textures/ folder
 * prefix and pass the path to Load. LoadIconAsync reads a bundle from disk and waits for it as a
 * coroutine, then instantiates the bundle's main asset and hands the copy to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine ;
using System .IO ;

public class ResourceManager
{
    public static IEnumerator  LoadIconAsync (string iconName, delegateLoadFinish onLoadFinish)
    {
        AssetBundleCreateRequest crcLocalBundle = AssetBundle.CreateFromMemory (File.ReadAllBytes (Engine.local_datapath + "Icons/" + iconName + ".unity3d"));

        yield return crcLocalBundle;
        GameObject cardObject = Object.Instantiate (crcLocalBundle.assetBundle.mainAsset) as GameObject;

        // Unload(false) releases the bundle but keeps the assets already loaded from it, so the
        // instantiated object survives.
        crcLocalBundle.assetBundle.Unload (false);
        onLoadFinish (cardObject);
    }

    public delegate void delegateLoadFinish (Object go) ;

    public static Texture LoadIcon (string iconName)
    {
        string path = "Icons/" + iconName;
        return Load <Texture>(path);
    }

    public static Texture LoadTexture (string iconName)
    {
        string path = "Textures/" + iconName;
        return Load<Texture>(path);
    }

    public static T Load <T> (string full_path) where T : Object
    {
        T t = Resources.Load <T>(full_path);
        if (t != null) 
        {
            return t;
        }

        // This runs only when Resources has nothing at the path; for example,
        // Load<Texture>("Icons/sword") next tries local_datapath + "Icons/sword.unity3d".
        AssetBundle ab = AssetBundle.CreateFromFile (Engine.local_datapath+full_path+ ".unity3d");
        if (ab != null) {
            t = ab .mainAsset as T ;
            ab .Unload (false);
            return t;
        }

        return null ;
    }
}
