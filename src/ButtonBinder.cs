using UnityEngine;

public static class ButtonBinder
{
    /// <summary>
    /// The KeyCode's name, which UpdateKeys parses back with Enum.Parse.
    /// </summary>
    public static string TranslateKey(KeyCode key)
    {
        return key.ToString();
    }
}
