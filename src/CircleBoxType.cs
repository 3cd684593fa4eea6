/// <summary>
/// The four buttons of a duel; MatchRound casts Random.Range(0, CircleBox.numberCircleBoxTypes) to
/// this type, so the values run from 0 to 3.
/// </summary>
public enum CircleBoxType
{
    A = 0,
    B = 1,
    X = 2,
    Y = 3
}
