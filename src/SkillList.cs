/// <summary>
/// One turn's entry of a "SkillListAI" battler: skill slot numbers (1-4) to try, in order.
/// </summary>
public class SkillList
{
	public int[] attackskill;
	public int[] counterskill;
}
