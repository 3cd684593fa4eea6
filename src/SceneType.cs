/// <summary>
/// Every scene the game knows; SceneInfo maps each one to its scene name and back.
/// </summary>
public enum SceneType
{
    Loading,
    Main,
    Tutorial,
    Matchmaking,
    MultiGameplay,
    Gameplay,
    GameOver,
    About,
    Player,
    Upgrade,
    GetPrize,
    MultiGameOver,
    VersusGameOver,
    Credits,
    VersusGameplay
}
