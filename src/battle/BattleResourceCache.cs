/*
 * Static cache of loaded resources keyed by path, so each path goes through ResourceManager once
 * until Clear empties it.
 */
using UnityEngine;
using System.Collections.Generic;
namespace battle
{
	public class BattleResourceCache {
		static Dictionary<string, object> ResourceCache = new Dictionary<string, object>();
		public static T LoadResource<T>(string path) where T : UnityEngine.Object {
			if (ResourceCache.ContainsKey(path))
			{
				return (T)ResourceCache[path];
			}
			ResourceCache.Add(path, ResourceManager.Load<T>(path));
			return (T)ResourceCache[path];
		}
		
		public static void Clear()
		{
			ResourceCache.Clear();
		}
	}
}
