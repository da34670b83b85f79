/*
 * Highlights one of two room-mode images: the chosen one is drawn white and the other grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomCreation : MonoBehaviour
{
	public Image dual_mode;
	public Image tour_mode;
    public int cur_sel;
    // Start is called before the first frame update
    void Start()
    {
        SelectOne(1);
    }

    /// <summary>
    /// Only 1 and 2 change the colours. Any other number is still stored in cur_sel while the
    /// images keep their last colours.
    /// </summary>
    public void SelectOne(int num)
    {
        cur_sel = num;
        if (num == 1)
        {
            dual_mode.color = new Color(1, 1, 1);
            tour_mode.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else if (num == 2)
        {
            dual_mode.color = new Color(0.5f, 0.5f, 0.5f);
            tour_mode.color = new Color(1, 1, 1);
        }
    }
}
