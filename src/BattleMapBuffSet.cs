using UnityEngine;

//战斗地图地块点亮buff
public class BattleMapBuffSet : MonoBehaviour
{
    public int x; // 点亮buff的格子的X轴坐标
    public int y; // 点亮buff的格子的Y轴坐标
    public int type; // 激活结出现起效果的范围, 0 -> 1x1, 1 -> 3x3, 2 -> 5x5
    //动画控制
    public Animation animation_control;
    //动画状态
    public bool set_on = false;
    //单例模式
    public static BattleMapBuffSet Instance;
    //奖励状态 0 ->可领 1 -> 使用中
    public int state;
    //对应激活shu dian
    public int index;
    void Update()
    {}
}
