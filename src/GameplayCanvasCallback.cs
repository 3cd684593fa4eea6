/// <summary>
/// Called by the gameplay canvas when its countdown or hide animation has finished.
/// </summary>
public delegate void GameplayCanvasCallback();
