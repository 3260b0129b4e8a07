/*
 * Runs a client-side chat panel that keeps a message list per channel and forwards outgoing text
 * to the network object on uiHandlerScript.connMan.check. Text from the send button or Enter goes
 * through AttemptToSendMessage, which cleans it and enforces a cooldown before a private or
 * channel send. Incoming text arrives through ReceiveMessage, is capped per channel and is redrawn
 * only when its channel is the one shown. Focusing the input puts the player into the ChatBox
 * state, and unfocusing restores the state saved on focus.
 */
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using FishNet;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using GlobalData;

public class ChatBox : MonoBehaviour
{
    public UiHandlerScript uiHandlerScript;

    //chatinput - where the chat input is
    public TMP_InputField chatInputField;

    //chatlog - the panel with the chat log
    public TextMeshProUGUI chatLogText;

    /// <summary>
    /// Set by EndTyping, so the next ToggleTyping call only clears it and returns, keeping that
    /// call from reopening the input.
    /// </summary>
    private bool justEndedTyping = false;

    public bool isTyping;

    //send button
    public Button sendButton;

    /// <summary>
    /// Minimum number of seconds between accepted sends: with 1.5, a send at 10.0 blocks every
    /// attempt before 11.5.
    /// </summary>
    public float messageCooldown = 1.5f; // Cooldown time in seconds

    public List<string> profanityList;

    private const int maxMessageLength = 140;
    private float lastMessageTime;
    private const int MAX_CHAT_MESSAGES = 100;
    /// <summary>
    /// Keys are channel numbers, and SetChannelView can add more. Any key passed to ReceiveMessage
    /// must already exist here, or the indexer throws.
    /// </summary>
    private Dictionary<int, List<string>> chatChannels = new()
    {
        { (int) ChatChannel.System, new List<string>() },
        { (int) ChatChannel.Global, new List<string>() },
        { (int) ChatChannel.Team, new List<string>() },
        { (int) ChatChannel.Galaxy, new List<string>() },
        { (int) ChatChannel.Local, new List<string>() }
    };
    private PlayerState prevPlayerState;
    private int currentChatChannel = (int)ChatChannel.System;
    /// <summary>
    /// Tab image currently tinted as selected; it must be assigned before the first SetChannelView
    /// call, which recolours it.
    /// </summary>
    public Image SelectedImage;
    private Color selectedTab = new Color(208 / 255.0f, 204 / 255.0f, 208 / 255.0f);
    private Color unselectedTab = new Color(16 / 255.0f, 11 / 255.0f, 0 / 255.0f);

    //started
    void Start()
    {
        // The send button is wired only when the network object reports a client; Enter submission
        // is wired either way.
        if (uiHandlerScript.connMan.check.NetworkObject.IsClient)
            sendButton.onClick.AddListener(() => AttemptToSendMessage(chatInputField.text, currentChatChannel));
        
        // Setup input field events (press enter to send message)
        chatInputField.onSubmit.AddListener(OnInputFieldEndEdit);  // OnSubmit handles Enter key press
        chatInputField.onSelect.AddListener(InputFieldFocused);
        chatInputField.onDeselect.AddListener(InputFieldUnfocused);
    }

    public void ToggleTyping()
    {
        if (justEndedTyping)
        {
            justEndedTyping = false;
            return;
        }
        if (isTyping)
            EndTyping();
        else
            BeginTyping();
    }

    private void BeginTyping()
    {
        EventSystem.current.SetSelectedGameObject(chatInputField.gameObject);
        isTyping = true;
    }

    private void EndTyping()
    {
        EventSystem.current.SetSelectedGameObject(null);
        isTyping = false;
        justEndedTyping = true;
    }

    private void InputFieldUnfocused(string arg0)
    {
        uiHandlerScript.connMan.playerControl.SetPlayerState(prevPlayerState);
    }

    private void InputFieldFocused(string arg0)
    {
        // Saves the current state before switching to ChatBox so that InputFieldUnfocused can put
        // it back; an unfocus with no earlier focus restores the default PlayerState value.
        prevPlayerState = uiHandlerScript.connMan.playerControl.GetPlayerState();
        uiHandlerScript.connMan.playerControl.SetPlayerState(PlayerState.ChatBox);
    }

    // Method to handle message sending when enter is pressed
    public void OnInputFieldEndEdit(string input)
    {
        // EndTyping runs before the send, clearing the selection and arming justEndedTyping.
        EndTyping();
        AttemptToSendMessage(input, currentChatChannel);
    }

    public void SendPress()
    {
        AttemptToSendMessage(chatInputField.text, currentChatChannel);
    }

    public void SetChannelView(int channelID)
    {
        SelectedImage.color = unselectedTab;
        // The new tab is whichever UI object the event system has selected, so this must run from
        // a tab's click handler.
        SelectedImage = EventSystem.current.currentSelectedGameObject.GetComponent<Image>();
        SelectedImage.color = selectedTab;
        currentChatChannel = channelID;
        // Lets RefreshChatBox find a list for channel numbers outside the five preset ones.
        chatChannels.TryAdd(channelID, new List<string>());
        RefreshChatBox();
    }

    // Method to send the player's message
    private void AttemptToSendMessage(string message, int channel)
    {
        if (string.IsNullOrWhiteSpace(message))
            return;

        string sanitizedMessage = SanitizeMessage(message);
        // Cooldown check
        if (string.IsNullOrWhiteSpace(sanitizedMessage) || Time.time - lastMessageTime < messageCooldown)
        {
            DisplaySystemMessage("You're sending messages too quickly or the message is empty!");
            return;
        }

        lastMessageTime = Time.time;

        // Send the message to the server
        if (channel >= 0)
        {
            // A non-negative number is passed on as a target player ID; only a negative value is
            // cast to ChatChannel and sent as a channel message.
            SendPrivateMessage(sanitizedMessage, channel);
        }
        else
        {
             RpcSendChatMessage(sanitizedMessage, (ChatChannel)channel);
        }

        chatInputField.text = ""; // Clear the input field after sending
    }

    private void RpcSendChatMessage(string message, ChatChannel chatChannel)
    {
        uiHandlerScript.connMan.check.ClientToServerMessage(message, chatChannel); //we will get the message back
    }

    // Display a system message (like you're muted)
    private void DisplaySystemMessage(string message)
    {
        chatChannels[(int)ChatChannel.System].Add("[System]: " + message);
    }


    // Sanitize a message to remove profanity and trim
    private string SanitizeMessage(string message)
    {
        // After trimming, a 200-character message keeps its first 140 characters, then each listed
        // word is replaced by "***" with a case-sensitive match.
        message = message.Trim();
        message = message.Substring(0, Mathf.Min(message.Length, maxMessageLength));

        foreach (string profanity in profanityList)
        {
            message = message.Replace(profanity, "***");
        }

        return message;
    }

    // Send private messages, client to client
    private void SendPrivateMessage(string message, int targetPlayerId)
    {
        uiHandlerScript.connMan.check.ClientToClientMessage(message, targetPlayerId);
    }

    // Receive and display a new message
    public void ReceiveMessage(string message, int chatChannel)
    {
        // Messages that arrive while this object is inactive are dropped, not queued.
        if (!gameObject.activeSelf)
            return;
        chatChannels[chatChannel].Add(message);
        // Keeps at most 100 entries: the 101st message removes the oldest.
        if (chatChannels[chatChannel].Count > MAX_CHAT_MESSAGES)
            chatChannels[chatChannel].RemoveAt(0);
        if (currentChatChannel == chatChannel)
            RefreshChatBox();
    }
    public void RefreshChatBox()
    {
        // Channels outside the five named ones, such as ones added through SetChannelView, fall
        // through to white.
        switch (currentChatChannel)
        {
            case (int) ChatChannel.System:
                chatLogText.color = Color.grey;
                break;
            case (int) ChatChannel.Global:
                chatLogText.color = Color.green;
                break;
            case (int) ChatChannel.Team:
                chatLogText.color = Color.blue;
                break;
            case (int) ChatChannel.Galaxy:
                chatLogText.color = Color.cyan;
                break;
            case (int) ChatChannel.Local:
                chatLogText.color = Color.yellow;
                break;
            default:
                chatLogText.color = Color.white;
                break;
        }
        chatLogText.text = string.Join("\n", chatChannels[currentChatChannel]);
    }
}
