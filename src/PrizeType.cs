/// <summary>
/// What a slot of the wheel of prizes holds.
/// </summary>
public enum PrizeType
{
    Character,
    Coins,
    Spin,
    Skull
}
