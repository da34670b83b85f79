/*
 * Toggle whose first child, the check mark, is shown or hidden every frame to match isCheck, which
 * Check flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class Checkbox : MonoBehaviour
{
    public bool isCheck = false;

    private void Start()
    {
        // The mark's Image ignores raycasts so that clicks pass through it to the box.
        transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isCheck)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void Check()
    {
        if (isCheck)
        {
            isCheck = false;
        }
        else
        {
            isCheck = true;
        }
    }
}
