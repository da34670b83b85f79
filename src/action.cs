/// <summary>
/// Nine actions; Program sends one as its byte value, with idle as 0.
/// </summary>
public enum action
{
    idle,
    forward,
    backward,
    attacking,
    blocking,
    repost,
    sakud,
    stepblock,
    twing
}
