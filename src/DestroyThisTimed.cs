using UnityEngine;

/// <summary>
/// Destroys its GameObject after _time seconds.
/// </summary>
public class DestroyThisTimed : MonoBehaviour {
	public float _time = 5f;
	// Use this for initialization
	void Start () {
		Destroy (this.gameObject, _time);
	}
	
	// Update is called once per frame
	void Update () {
	}
	public float time{
		get{
			return _time;
		}
		set{
			// Each set schedules another Destroy; the earliest one still wins.
			_time = value;
			Destroy (this.gameObject, _time);
		}
	}
}
