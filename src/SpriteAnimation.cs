/*
 * Cycles a SpriteRenderer through sprites at frameCountPerSecond, wrapping to the first sprite
 * after the last.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public int frameCountPerSecond = 2;
    int currentFrame;
    float timer;
    SpriteRenderer sr;

	// Use this for initialization
	void Start ()
    {
        sr = GetComponent<SpriteRenderer>();
	}
	
	void Update ()
    {
        if (sprites.Length == 0)
            return;
        timer += Time.deltaTime;
        // The timer resets to 0 instead of subtracting the period, so leftover time is dropped. At
        // 2 frames per second, a frame changes once more than 0.5s has built up.
        if (timer > 1.0f / frameCountPerSecond)
        {
            timer = 0;
            currentFrame++;
            currentFrame %= sprites.Length;
        }
        sr.sprite = sprites[currentFrame];
	}
}
