using UnityEngine;

/// <summary>
/// 同步显示血量字体的数字类
/// </summary>
public class Call_hit_times : MonoBehaviour
{
    //计时器
    float time = 0;

    void Start()
    {

    }

    void Update()
    {
    }
}
