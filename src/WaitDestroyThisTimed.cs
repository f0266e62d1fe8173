/*
 * Extends DestroyThisTimed by hiding all children found at Awake and reactivating them once
 * waitTime seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitDestroyThisTimed : DestroyThisTimed
{
    List<Transform> childObject;

    public float waitTime;

    public GameObject[] board;

    float timer = 0.0f;

	// Use this for initialization
	void Awake () 
    {
        childObject = new List<Transform>();

        // Only children present at Awake are tracked; i matches the list index because items are
        // added in order.
        for (int i = 0; i < transform.childCount; ++i) 
        {
            childObject.Add(transform.GetChild(i));
            childObject[i].gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        timer += Time.deltaTime;

        // From then on, every Update reactivates the children; entries destroyed meanwhile compare
        // equal to null and are skipped.
        if (timer >= waitTime) 
        {
            for (int i = 0; i < childObject.Count; ++i) 
            {
                if (childObject[i] != null)
                {
                    childObject[i].gameObject.SetActive(true);
                }
            }
        }
	}
}
