/// <summary>
/// Which of the hero's stats a HeroStat is.
/// </summary>
public enum HeroStatType
{
    Unknown,
    Health,
    Defense,
    Charge,
}
