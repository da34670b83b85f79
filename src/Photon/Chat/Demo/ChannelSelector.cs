/*
 * Clickable label for one chat channel: SetChannel stores the name and shows it in a child Text,
 * and a click asks the scene's ChatGui to show that channel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace Photon.Chat.Demo
{
    public class ChannelSelector : MonoBehaviour, IPointerClickHandler
    {
        public string Channel;

        public void SetChannel(string channel)
        {
            this.Channel = channel;
            Text t = GetComponentInChildren<Text>();
            t.text = this.Channel;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // ChatGui is looked up again on every click.
            ChatGui chatNewComponent = FindObjectOfType<ChatGui>();
            chatNewComponent.ShowChannel(this.Channel);
        }
    }
}
