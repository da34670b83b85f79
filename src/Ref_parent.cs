using UnityEngine;

/// <summary>
/// Links a body or sword collider to the PlayerController that owns it.
/// </summary>
public class Ref_parent : MonoBehaviour
{
    public PlayerController baseParent;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
