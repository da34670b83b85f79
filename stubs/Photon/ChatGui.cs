// Stand-in for the chat demo's panel (ChatGui) that ChannelSelector calls: it keeps the channel
// shown and puts its name in its Text. No chat client. Not Photon's code.
using UnityEngine;
using UnityEngine.UI;

namespace Photon.Chat.Demo
{
    public class ChatGui : MonoBehaviour
    {
        public Text CurrentChannelText;
        public string selectedChannelName;

        public void ShowChannel(string channelName)
        {
            selectedChannelName = channelName;
            CurrentChannelText.text = channelName;
        }
    }
}
