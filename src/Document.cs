/*
 * Stores game data as a tree of keyed nodes backed by JSON. The abstract node type fixes a typed
 * put/get surface for scalars, arrays and nested children. The JSON node keeps each node as a
 * string-to-object dictionary. A child created or looked up through a parent shares that parent's
 * dictionary entry, so writes through the child show up when the root is serialized. Reads go
 * through Convert.ChangeType, so a value parsed as one numeric type can be read back as another. A
 * tree is built either empty for writing or from a JSON string for reading.
 */
using System;
using System.Collections.Generic;
using fastJSON;

// **********************************************************************
// 此类的作用是提供数据存储和对象关系
// 1、提供数据的读写功能
// 2、提供对象之间的指针关系
//
// Node树构成一个文档dom树
//
// 每个对象存储自己的关系在节点内或者节点的child上
// 每个节点提供数据类型的接口，用于保存各种数据
//
// **********************************************************************
public abstract class Document
{
    /// <summary>
    /// Typed access to one node of the tree. Each get takes a default that is returned when the key
    /// is absent, and the type of that default picks the overload.
    /// </summary>
    public abstract class SNode
    {
        public abstract string key();

        public abstract void put(string key, int v);
        public abstract void put(string key, long v);
        public abstract void put(string key, double v);
        public abstract void put(string key, bool v);
        public abstract void put(string key, string v);

        public abstract void put(string key, int[] v);
        public abstract void put(string key, long[] v);
        public abstract void put(string key, double[] v);
        public abstract void put(string key, bool[] v);
        public abstract void put(string key, string[] v);
        public abstract SNode putChild(string key);
        public abstract SNode[] putChildren(string key, int count);

        public abstract int get(string key, int dfV);
        public abstract long get(string key, long dfV);
        public abstract double get(string key, double dfV);
        public abstract bool get(string key, bool dfV);
        public abstract string get(string key, string dfV);

        public abstract int[] get(string key, int[] dfV);
        public abstract long[] get(string key, long[] dfV);
        public abstract double[] get(string key, double[] dfV);
        public abstract bool[] get(string key, bool[] dfV);
        public abstract string[] get(string key, string[] dfV);
        public abstract SNode getChild(string key);
        public abstract SNode[] getChildren(string key);
    }
}

// **********************************************************************
// JSON格式的文档数据存储管理器
// {
//      data{
//          tables:[
//              status:[
//                  dataValue: true,
//              ],
//          ],
//      }
// }
// 上面就是一个Status类的数据存储，这个数据存储，只能用来运行时impl
// **********************************************************************
public class JSDocument : Document
{
    public class JSNode : SNode
    {
        /// <summary>
        /// Backing store of this node. Parents hold these same dictionary instances, which is why
        /// edits made through a child node reach the serialized output.
        /// </summary>
        public Dictionary<string, object> jsObj;
        string _key;

        // 创建节点
        public JSNode(string key)
        {
            _key = key;
            jsObj = new Dictionary<string, object>();
        }

        public JSNode(string key, Dictionary<string, object> jo)
        {
            _key = key;
            jsObj = jo;
        }

        /// <summary>
        /// Expects the JSON text to be an object at its top level, because the parse result is cast
        /// to a dictionary; a top-level array fails this cast.
        /// </summary>
        public JSNode(string key, string jsString)
        {
            _key = key;
            jsObj = (Dictionary<string, object>)JSON.Parse(jsString);
        }

        public override string key() { return _key; }

        /// <summary>
        /// Every put uses Dictionary.Add, so writing the same key twice on one node throws instead
        /// of overwriting.
        /// </summary>
        public override void put(string key, int v) { jsObj.Add(key, v); }
        public override void put(string key, long v) { jsObj.Add(key, v); }
        public override void put(string key, string v) { jsObj.Add(key, v); }
        public override void put(string key, double v) { jsObj.Add(key, v); }
        public override void put(string key, bool v) { jsObj.Add(key, v); }

        public override void put(string key, int[] v) { jsObj.Add(key, v); }
        public override void put(string key, long[] v) { jsObj.Add(key, v); }
        public override void put(string key, double[] v) { jsObj.Add(key, v); }
        public override void put(string key, bool[] v) { jsObj.Add(key, v); }
        public override void put(string key, string[] v) { jsObj.Add(key, v); }

        /// <summary>
        /// The child's own dictionary is inserted into this node before it is returned, so fields
        /// put on the returned node later still appear in this node's output.
        /// </summary>
        public override SNode putChild(string key)
        {
            JSNode n = new JSNode(key);
            jsObj.Add(key, n.jsObj);
            return n;
        }

        /// <summary>
        /// Stores a list of count empty dictionaries under key and returns nodes over them in the
        /// same order. With count 0 the key still appears, holding an empty list. Each node is
        /// named key plus _child, not by its index.
        /// </summary>
        public override SNode[] putChildren(string key, int count)
        {
            JSNode[] ns = new JSNode[count];
            List<object> ls = new List<object>();

            jsObj.Add(key, ls);

            for (int i = 0; i < ns.Length; ++i)
            {
                ns[i] = new JSNode(key + "_child");
                ls.Add(ns[i].jsObj);
            }
            return ns;
        }

        public override int get(string key, int dfV) { return value(key, dfV); }
        public override long get(string key, long dfV) { return value(key, dfV); }
        public override double get(string key, double dfV) { return value(key, dfV); }
        public override bool get(string key, bool dfV) { return value(key, dfV); }
        public override string get(string key, string dfV) { return value(key, dfV); }

        T convert<T>(object from) { return (T)Convert.ChangeType(from, typeof(T)); }

        /// <summary>
        /// Present keys are converted with Convert.ChangeType, so a whole number parsed as long can
        /// be read through the int overload; for example, a stored 5L read with default 0 returns
        /// 5. Absent keys return defaultValue unchanged.
        /// </summary>
        T value<T>(string key, T defaultValue)
        {
            if (jsObj.ContainsKey(key))
            {
                return (T)System.Convert.ChangeType(jsObj[key], typeof(T));
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reads an array stored in the List&lt;object&gt; form that the JSON parser yields and
        /// converts each element separately. The result is a new array as long as the list, and an
        /// absent key returns dfV itself.
        /// </summary>
        T[] value<T>(string key, T[] dfV)
        {
            if (jsObj.ContainsKey(key))
            {
                List<object> arr = (List<object>)jsObj[key];
                
                T[] configArray = new T[arr.Count];
                for (int i = 0; i < arr.Count; ++i)
                {                    
                    configArray[i] = (T)System.Convert.ChangeType(arr[i], typeof(T));
                }
                return configArray;
            }
            else return dfV;
        }

        public override int[] get(string key, int[] dfV) { return value(key, dfV); }
        public override long[] get(string key, long[] dfV) { return value(key, dfV); }
        public override double[] get(string key, double[] dfV) { return value(key, dfV); }
        public override string[] get(string key, string[] dfV) { return value(key, dfV); }
        public override bool[] get(string key, bool[] dfV) { return value(key, dfV); }

        /// <summary>
        /// A missing key yields a fresh empty node instead of null, so callers can read from it and
        /// get defaults everywhere. That node is not attached to this one, so puts on it are not
        /// kept.
        /// </summary>
        public override SNode getChild(string key)
        {
            if (jsObj.ContainsKey(key))
            {
                JSNode n = new JSNode(key);
                n.jsObj = (Dictionary<string, object>)jsObj[key];
                return n;
            }

            else
            {
                return new JSNode(key);
            }
        }

        /// <summary>
        /// Returns an empty array both when the key is missing and when it maps to null, so loops
        /// over the result need no null check.
        /// </summary>
        public override SNode[] getChildren(string key)
        {
            if (jsObj.ContainsKey(key))
            {
                List<object> ls = (List<object>)jsObj[key];
                
                if (ls != null)
                {
                    JSNode[] ns = new JSNode[ls.Count];

                    for (int i = 0; i < ns.Length; ++i)
                    {
                        ns[i] = new JSNode(key + "_child", (Dictionary<string, object>)ls[i]);
                    }
                    return ns;
                }
            }
            return new JSNode[0];
        }

        /// <summary>
        /// Serializes the whole subtree under this node, since children live inside jsObj.
        /// </summary>
        public string toJSONString() { return JSON.ToJSON(jsObj); }
    }
}
