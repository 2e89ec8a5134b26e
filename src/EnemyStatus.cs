/// <summary>
/// Buffs and debuffs an enemy can get; StatusLabelControl pops up one for each.
/// </summary>
public enum EnemyStatus
{
	SpeedDown,
	SpeedUp,
	AttackUp,
	AttackDown,
}
