/*
 * This is a clickable channel entry. SetChannel stores the name and shows it on the first child
 * Text, and a click asks the scene's ChatGui to show that channel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    public void SetChannel(string channel)
    {
        this.Channel = channel;
        this.GetComponentInChildren<Text>().text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ChatGui chatNewComponent = (ChatGui)FindObjectOfType(typeof(ChatGui));
        chatNewComponent.ShowChannel(this.Channel);
    }
}
