/// <summary>
/// Player lifecycle states. Enemies act only while the state is Alive.
/// </summary>
public enum PlayerState
{
    Dead,
    Start,
    Alive,
    Win,
    Finished,
    ArrivalWait
}
