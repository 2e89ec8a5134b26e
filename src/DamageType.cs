/// <summary>
/// Kinds of pop-up label that DamageLabelControl shows.
/// </summary>
public enum DamageType
{
	normal,
	critical,
	skill,
	recover,
	itemRecover,
	itemSkillPoint,
	itemFever,
	itemPowerUp,
	itemHaste,
}
