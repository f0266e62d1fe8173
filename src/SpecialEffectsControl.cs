/*
 * Plays a frame-by-frame sprite animation named PreName plus a frame number, with optional
 * looping, holding of the last frame and auto-disable. A second sprite is stepped through
 * 30-degree rotations. Everything runs only while activeSE is true, and ReSetTi restarts both
 * timers.
 */
using UnityEngine;

public class SpecialEffectsControl : MonoBehaviour
{
	public UISprite sprite;
	public string PreName;
	public int start;
	public int end;
	public int count;
	public bool loop;
	public float delay;
	public float pertime;
	public bool staylastframe;
	
	public UISprite rollsprite;
	public float rollspeed;
	
	private float time=0.0f;		//已经时间
	private float totaltime=0.0f;	//时间计算器
	private int current=0;			//贴图索引
	
	
	private float rolltime=0.0f;		//已经时间
	private float rolltotaltime=0.0f;	//时间计算器
	private int rollcurrent=0;			//贴图索引
	/// <summary>
	/// Twelve 30-degree steps make a full turn; rollcurrent modulo 12 picks the next step.
	/// </summary>
	private float[] rotate=new float[]{30,60,90,120,150,180,210,240,270,300,330,360};
	
	
	public bool autoreset;//完成播放后是否回到状态
	public bool activeSE;//是否显示
	void  Start ()
	{
	}

	void Update ()
	{
        if (activeSE)
        {
			if(sprite!=null)
			{
				time+=Time.deltaTime;
				// A frame advances each time elapsed time passes delay plus the accumulated frame
				// times. For example, with delay 0.5 and pertime 0.1, frame 1 shows after 0.5s and
				// frame 2 after 0.6s, up to count frames.
				if(time>totaltime+delay && current<count)//修改间隔时间不精确的问题
				{
					totaltime+=pertime;
					sprite.spriteName=string.Format(PreName+(++current),new object[]{});
				}
				
				if(current==count)
				{
					sprite.spriteName=string.Format(PreName+(count),new object[]{});
				}
				
				if(loop)
				{
					// Looping forces staylastframe on. After the last frame, the timers and frame
					// index restart, so the next step shows frame 1 again.
					staylastframe=true;
					if(current==count)
					{
						time=0.0f;
						totaltime=0.0f;
						current=0;
					}
				}
				
				// Without looping or holding, the sprite is blanked once count*pertime+delay
				// seconds have passed.
				if(!loop && !staylastframe && time>(count*pertime+delay) )
				{
					sprite.spriteName=string.Empty;
				}

                // After that same duration, autoreset resets with activeSE off and deactivates the
                // object.
                if (autoreset && time > (count * pertime + delay))
                {
                    ReSetTi(false);
                    gameObject.SetActive(false);
                }
			}

			if(rollsprite!=null)
			{
				rolltime+=Time.deltaTime;
				// Every rollspeed seconds, starts a linear iTween rotation lasting rollspeed to
				// the next step's negated z angle.
				if(rolltime>rolltotaltime)
				{
					rolltotaltime+=rollspeed;					
					int rollw=(rollcurrent++) % 12;
					
					iTween.RotateTo(rollsprite.gameObject,iTween.Hash("z",-rotate[rollw],"islocal",true,"time",rollspeed, "easetype", iTween.EaseType.linear));
				}
			}
        }
	}

	public void ReSetTi(bool b)
	{
		activeSE = b;
		time = 0.0f;		//已经时间
		totaltime = 0.0f;	//时间计算器
		current = 0;		//贴图索引
		if (sprite != null)
		{
			sprite.spriteName = string.Format(PreName + (start), new object[] { });
		}
		rolltime = 0.0f;		//已经时间
		rolltotaltime = 0.0f;	//时间计算器
		rollcurrent = 0;		//贴图索引
	}

}
