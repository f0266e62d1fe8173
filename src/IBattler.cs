/// <summary>
/// Marks the data classes a battler is made from (GameCard, GameMonster).
/// </summary>
public interface IBattler
{
}
