/*
 * Animates the guide character. The eye sprite blinks on a timer. While speak is true, the mouth
 * sprite switches on and off at slightly random intervals. When speak is false, the mouth stays
 * visible.
 */
using UnityEngine;

//The guide player
public class UIGuideActor : MonoBehaviour {

    public UISprite spriteBody;
    public UISprite spriteMouth;
    public UISprite spriteEye;

    private float eyeTime = 0;
    public float eyeSpeed = 2;
    public float eyeDuration = 0.1f;

    public bool speak;

    public float speakSpeed = 0.3f;//how frequently it change mouth sprite
    public float speakSpeedNoise = 0.1f;
    private float speakTime = 0;

	void Start () {
        spriteEye.gameObject.SetActive(false);
        speakTime = MakeNextSpeakTime();
	}

    private float MakeNextSpeakTime()
    {
        // With the defaults 0.3 and 0.1, each mouth toggle waits between 0.2 and 0.4 seconds.
        return speakSpeed + Random.Range(-speakSpeedNoise, speakSpeedNoise);
    }

    void Update() {
        eyeTime += Time.deltaTime;
        // With eyeSpeed 2 and eyeDuration 0.1, the eye shows after 2 s and hides at 2.1 s, when
        // the timer resets. That gives a 0.1 s blink about every 2.1 s.
        if (eyeTime > eyeSpeed)
        {
            spriteEye.gameObject.SetActive(true);
        }

        if (eyeTime > eyeSpeed + eyeDuration)
        {
            eyeTime = 0;
            spriteEye.gameObject.SetActive(false);
        }

        if (speak)
        {
            speakTime -= Time.deltaTime;
            if (speakTime <= 0)
            {
                speakTime = MakeNextSpeakTime();
                spriteMouth.gameObject.SetActive(!spriteMouth.gameObject.activeSelf);
            }


        }
        else
        {
            spriteMouth.gameObject.SetActive(true);
            
        }

    }
}
