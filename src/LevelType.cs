/// <summary>
/// The kinds of level that GameManager.LoadLevel sets up.
/// </summary>
public enum LevelType
{
    Survival,
    Escort,
    Collectable,
    Parking,
    KillTarget
}
