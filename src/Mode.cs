/// <summary>
/// fight is offline against a bot, versus two local players, dual an online room.
/// </summary>
public enum Mode
{
    fight,
    versus,
    dual
}
