/// <summary>
/// Four states; menu has value 0, so it is the default.
/// </summary>
public enum GameState
{
    menu,
    play,
    wait,
    end
}
