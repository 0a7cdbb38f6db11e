/// <summary>
/// Lists the lucky item kinds, which are coin, gun, or none.
/// </summary>
public enum LuckyItemType
{
    Coin,
    Gun,
    None
}
