/*
 * Fills a fixed set of scoreboard rows from the actor numbers in playernum. Each row takes its
 * name, its win/total score and the master icon from that actor's Photon player, and the local
 * player's row is marked with the cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class Scoreboard_manager : MonoBehaviour
{
    public int cur_actor_player;
    public Transform my_cursor;
    public Image[] icons;
    public byte[] playernum;
    public Text[] names;
    public Text[] scores;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// icons, playernum, names and scores are parallel arrays indexed by row. All of them must be
    /// at least as long as icons.
    /// </summary>
    public void UpdateScoreboard()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            // An actor number of 0 marks an empty row, which is hidden and cleared.
            if (playernum[i] == 0)
            {
                //hide
                icons[i].gameObject.SetActive(false);
                scores[i].text = "";
                names[i].text = "";
            }
            else
            {
                //get Player
                Player player = PhotonNetwork.CurrentRoom.GetPlayer(playernum[i]);
                if(player != null)
                {
                    //master icon
                    icons[i].gameObject.SetActive(player.IsMasterClient);

                    //score
                    int total=0;
                    int win=0;
                    // Only "total" is checked, so "win" must be present whenever "total" is;
                    // OnJoinedRoom sets both. A player without them shows 0/0.
                    if (player.CustomProperties["total"] != null) {
                        total = (int)player.CustomProperties["total"];
                        win=(int)player.CustomProperties["win"];
                    }
                    scores[i].text = win + "/" + total;

                    //name
                    names[i].text = player.NickName;

                    //cursor
                    if(player.IsLocal)
                        my_cursor.localPosition = new Vector2(0, 237-(i*65));
                }
                else
                {
                    // A stored actor number with no matching player in the current room shows an
                    // error row instead.
                    icons[i].gameObject.SetActive(false);
                    scores[i].text = "";
                    names[i].text = "--- error ---";
                }


            }
            
        }
    }
}
