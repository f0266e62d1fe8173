/*
 * Deactivates its GameObject once it has been enabled for longer than _time seconds (default 5).
 * ResPlayer reactivates it, restarts the timer and replays the assigned particle system.
 */
using UnityEngine;

public class ParticleSystemActive : MonoBehaviour {
	
	private float tempTime;
	public float _time = 5f;
	public ParticleSystem ps;
	void Start () {
		
	}
	void Update () {
		tempTime += Time.deltaTime;
		if(tempTime>_time){
			gameObject.SetActive(false);
		}
	}
	void OnEnable(){
		tempTime =0f;
	}
	
	public void ResPlayer(){
		
		gameObject.SetActive(true);
		tempTime =0f;
		if(ps !=null){
		   ps.Play ();
		 }
	}
	public float time{
		get{return _time;}
		set{_time = value;}
	}
}
