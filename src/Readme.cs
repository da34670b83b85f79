using UnityEngine;

/// <summary>
/// Readme asset class.
/// Contains project information and copyright link.
/// Contains a collection of texts.
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    /// <summary>
    /// Serializable, so each section is stored in the asset and editable in the Inspector.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public string heading;
        public string text;
        public string linkText;
        public string url;
    }
}
