/*
 * Shows a red warning in the Description text while the Photon server settings have no Chat AppId,
 * and clears the text once one is set.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Photon.Chat.Demo
{
    using Photon.Pun; 

    /// <summary>
    /// Runs in edit mode too, so the warning refreshes in the editor without entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class ChatAppIdCheckerUI : MonoBehaviour
    {
        public Text Description;

        public void Update()
        {
            if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
            {
                if (this.Description != null)
                {
                    this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
                }
            }
            else
            {
                if (this.Description != null)
                {
                    this.Description.text = string.Empty;
                }
            }
            
        }
    }
}
