// Stand-in for the network engine's chat demo: ChatGui, the chat window that shows one channel.
using UnityEngine;

public class ChatGui : MonoBehaviour
{
    public string selectedChannelName { get; private set; }
    public void ShowChannel(string channelName) => selectedChannelName = channelName;
}
