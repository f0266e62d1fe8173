/*
 * Swaps each texture slot to a random ship picture, each on its own timer. Every frame adds to
 * each slot's timer. Once a timer passes that slot's interval in altertime, a picture chosen from
 * the eight listed names is loaded from Resources and the timer starts again from zero.
 */
using UnityEngine;

public class RandomFlyBoat : MonoBehaviour
{
    public UITexture[] tex;
    public float[] altertime;
    float maxt;
    /// <summary>
    /// Holds ten timers, so tex may have at most ten slots, and altertime needs an entry for each
    /// slot.
    /// </summary>
    float[] time = new float[10];

	void Start() 
	{
	}
	
	void Update() 
	{
        for (int i = 0; i < tex.Length; i++)
        {
            time[i] += Time.deltaTime;
        }
        for (int i = 0; i < tex.Length; i++)
        {
            if (time[i] > altertime[i])
            {
                string tmp = "Textures/" + randomboat();
                Texture t = Resources.Load(tmp) as Texture;
                tex[i].mainTexture = t;
                // Resetting to zero drops any overshoot, so the next interval is counted from the
                // frame of the swap.
                time[i] = 0f;
            }
        }
	}

    public string randomboat()
    {
        string res = string.Empty;
        // Unity's integer Random.Range excludes the upper bound, so r is 0 to 7.
        int r = Random.Range(0, 8);
        switch (r)
        {
            case 0:res="19星级贸易_F战舰";
                break;
            case 1: res = "19星级贸易_E战舰";
                break;
            case 2: res = "19星级贸易_D战舰";
                break;
            case 3: res = "19星级贸易_C战舰";
                break;
            case 4: res = "19星级贸易_B战舰";
                break;
            case 5: res = "19星级贸易_A战舰";
                break;
            case 6: res = "19星级贸易_S战舰";
                break;
            case 7: res = "19星级贸易_SS战舰";
                break;
            default:
		            break;
        }
        return res;
    }
};
