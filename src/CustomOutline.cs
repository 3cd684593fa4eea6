using UnityEngine.UI;

/// <summary>
/// The outline effect on the game's labels; the screens set its effectColor.
/// </summary>
public class CustomOutline : Outline
{
}
