/// <summary>
/// Four values, from back at 0 to block at 3; back is the default.
/// </summary>
public enum movement
{
    back,
    step,
    attack,
    block
}
