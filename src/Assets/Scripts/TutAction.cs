/// <summary>
/// Tutorial actions, from single moves to firing combined with jumping.
/// </summary>
public enum TutAction
{
    MoveLeft,
    MoveRight,
    Car,
    Frozen,
    Jump,
    Grenade,
    Fire,
    FireAndJump
}
