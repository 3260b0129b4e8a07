/*
 * Builds a small scene holding only the chat box and the components it references, then checks the
 * rules for sending and keeping messages. Chat creates the scene and runs two seconds, Send types
 * a line and ends the edit as the input field would, and the tests read the log text after
 * RefreshChatBox or SetChannelView. The second test starts a ServerManager and connects the client
 * so it can record the ServerRpc each send produces.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FishNet;
using FishNet.Managing.Server;
using GlobalData;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RuleTestsChat
{
    // The chat box with the objects it reaches; the network side sits on an inactive object so its
    // own Start does not look for the rest of the game scene.
    static ChatBox Chat(out GameObject tab)
    {
        Engine.Reset();
        ChatBox chat = null;
        GameObject otherTab = null;
        Engine.LoadScene(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var net = new GameObject("Net");
            // Deactivated before the components are added.
            net.SetActive(false);
            var ui = net.AddComponent<UiHandlerScript>();
            ui.connMan = net.AddComponent<ConnectionManager>();
            ui.connMan.check = net.AddComponent<LoginCheck>();
            ui.connMan.playerControl = net.AddComponent<PlayerControl>();
            chat = new GameObject("Chat").AddComponent<ChatBox>();
            chat.uiHandlerScript = ui;
            chat.chatInputField = new GameObject("Input").AddComponent<TMP_InputField>();
            chat.chatLogText = new GameObject("Log").AddComponent<TextMeshProUGUI>();
            chat.sendButton = new GameObject("Send").AddComponent<Button>();
            chat.SelectedImage = new GameObject("SystemTab").AddComponent<Image>();
            otherTab = new GameObject("OtherTab", typeof(Image));
            // The single masked word the second test relies on.
            chat.profanityList = new List<string> { "darn" };
        });
        tab = otherTab;
        // Two seconds pass first so the first send is outside the cooldown.
        Engine.Run(2);
        return chat;
    }

    static void Send(ChatBox chat, string text)
    {
        chat.chatInputField.text = text;
        chat.OnInputFieldEndEdit(text);
    }

    [Fact]
    public void BlankInputIsIgnoredSendsInsideTheCooldownAreWarnedAndEachChannelKeeps100Lines()
    {
        ChatBox chat = Chat(out GameObject tab);

        // Whitespace only: ignored, and "hello" right after it is sent and clears the field.
        Send(chat, "  \t ");
        Send(chat, "hello");
        Assert.Equal("", chat.chatInputField.text);
        Engine.Run(1);
        Send(chat, "again");   // 1 s after the last send: refused, kept for editing
        Assert.Equal("again", chat.chatInputField.text);
        Engine.Run(0.6f);
        Send(chat, "again");   // the refusal did not restart the 1.5 s
        Assert.Equal("", chat.chatInputField.text);

        chat.RefreshChatBox();
        // A single warning line, from the refused send; the blank input added nothing to the log.
        Assert.Equal("[System]: You're sending messages too quickly or the message is empty!", chat.chatLogText.text);
        Assert.Equal(Color.grey, chat.chatLogText.color);

        // The other tab is the selected object when SetChannelView runs, as after a click on it.
        EventSystem.current.SetSelectedGameObject(tab);
        chat.SetChannelView((int)ChatChannel.Global);
        for (int i = 0; i < 105; i++)
            chat.ReceiveMessage("line " + i, (int)ChatChannel.Global);
        chat.ReceiveMessage("elsewhere", (int)ChatChannel.Local);
        chat.gameObject.SetActive(false);
        chat.ReceiveMessage("while hidden", (int)ChatChannel.Global);
        chat.gameObject.SetActive(true);
        chat.RefreshChatBox();
        Assert.Equal(Color.green, chat.chatLogText.color);
        Assert.Equal(Enumerable.Range(5, 100).Select(i => "line " + i), chat.chatLogText.text.Split('\n'));
    }

    [Fact]
    public void SentTextIsTrimmedCutTo140AndMaskedThenGoesToItsChannelOrPlayer()
    {
        ChatBox chat = Chat(out GameObject tab);
        var server = new ServerManager();
        var calls = new ConcurrentQueue<(string method, object[] args)>();
        // Each ServerRpc the server receives is queued for the assertions below.
        server.OnServerRpc += (conn, type, method, args) => calls.Enqueue((method, args));
        server.StartConnection(0);
        try
        {
            Assert.True(InstanceFinder.ClientManager.StartConnection("127.0.0.1", server.Port));
            // Trimmed, the text starts with "darned DARN " (12 characters), and the cut to 140
            // keeps 128 x's and drops the last "darn".
            Send(chat, "  darned DARN " + new string('x', 200) + " darn ");
            Assert.True(TestKit.RunUntil(() => calls.Count == 1));
            calls.TryDequeue(out var call);
            Assert.Equal("ClientToServerMessage", call.method);
            // 128 x's means the cut came before masking, which turns "darn" into *** and leaves
            // the text at 139; the upper-case DARN stays. Messages go to the System channel by
            // default.
            Assert.Equal(new object[] { "***ed DARN " + new string('x', 128), ChatChannel.System }, call.args);

            Engine.Run(1.6f);
            EventSystem.current.SetSelectedGameObject(tab);
            // Zero or more is a player id, whose view starts empty.
            chat.SetChannelView(12);
            Assert.Equal("", chat.chatLogText.text);
            Send(chat, "hi");
            Assert.True(TestKit.RunUntil(() => calls.Count == 1));
            calls.TryDequeue(out call);
            Assert.Equal("ClientToClientMessage", call.method);
            // In a player's view the message goes to that player's id instead of a channel.
            Assert.Equal(new object[] { "hi", 12 }, call.args);
        }
        finally
        {
            // Both connections are stopped even when an assertion fails.
            InstanceFinder.ClientManager.StopConnection();
            server.StopConnection();
        }
    }
}
