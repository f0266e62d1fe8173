/*
 * Stores a user's account, language, sound and graphics preferences, defaulting to sound and music
 * on, medium quality and no language chosen. ApplySetting pushes these into Unity's global quality
 * level and audio volume.
 */
using UnityEngine; 
public class UserSetting
{
	public string user_name;
	public string user_psw;
	public string server_name;
	// 调试日志中跳过日期的显示 小于此值跳过
	public int	last_show_day;
	public bool	hide_update_log_today;
	public string visitor_name;
	// 声音开关
	public bool sound = true;
	// 音乐开关
	public bool music = true;
	public  enum Langulage
	{
		none = -1,
		simplified_chinese = 0,		// 简体中文
		traditional_chinese = 1,	// 繁体中文
		english = 2					// 英语
	}
	// 语言标记
	// 简体中文 0
	// 繁体中文 1
	// 英语 2
	public Langulage langulage;


	public enum GraphicQuality 
	{
		Low = 0,
		Mid = 1,
		High = 2
	}

	// 图形品质选项
	public GraphicQuality quality;
	
	public UserSetting()
	{
		sound = true;
		music = true;
		quality = GraphicQuality.Mid;
		langulage = Langulage.none;
	}
	
	/// <summary>
	/// The quality level changes only when forceQuality is true, and passing true to
	/// SetQualityLevel also applies expensive changes such as anti-aliasing.
	/// </summary>
	public void	ApplySetting( bool forceQuality )	
	{
		if (forceQuality)
		{
			switch (quality)
			{
			case GraphicQuality.Low:
				QualitySettings.SetQualityLevel((int)QualityLevel.Fastest, true);
				break;
			case GraphicQuality.Mid:
				QualitySettings.SetQualityLevel((int)QualityLevel.Simple, true);
				break;
			case GraphicQuality.High:
				QualitySettings.SetQualityLevel((int)QualityLevel.Fantastic, true);
				break;
			}
		}
		// Volume is 1 only when both switches are on; turning off either one mutes everything.
		AudioListener.volume = sound && music ? 1 : 0;
	}
}
