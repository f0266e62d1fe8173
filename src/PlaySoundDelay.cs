/*
 * Plays the attached AudioSource once, after delay_time seconds have been counted down frame by
 * frame.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class PlaySoundDelay : MonoBehaviour
{
	public float delay_time=0.0f;
	
	bool _play=false;
	AudioSource _as;
	
	void Start()
	{
		_as=this.GetComponent<AudioSource>();
	}
	
	void Update () 
	{
		delay_time-=Time.deltaTime;
		if(delay_time<=0 && !_play)
		{
			_as.Play();
			_play=true;
		}
	}
}
