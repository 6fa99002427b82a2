/*
 * Wraps an Android Java component for networked play between nodes and runs the matchmaking state
 * machine in static fields. Initialization registers this object's ChordReceiver with the Java
 * side, and EnableChordSystem stores the game's delegates and starts the system.
 * ReadyStatusReceiver records the sender as opponent and calls plugin_acceptInvite. InviteReceiver
 * joins a channel named after both nodes and calls plugin_startGame, and StartGameReceiver joins a
 * named channel. Each path moves currentMultiplayerState from ReadyToGame through WaitInviteAnswer
 * to InGame and then invokes startGameDelegate. Game messages travel as UTF-8 bytes.
 */
using UnityEngine;

public class ChordComponent : BaseComponentClass
{
    /// <summary>
    /// NotInitialized is the enum's default value and stays in place until Android initialization
    /// succeeds and sets NotReadyToGame.
    /// </summary>
    public enum GameState
    {
        NotInitialized,
        NotReadyToGame,
        ReadyToGame,
        WaitInviteAnswer,
        InGame
    }

    public delegate void StartGameDelegate();
    public delegate void MessageReceiverDelegate(string message);

    public static StartGameDelegate startGameDelegate;
    public static MessageReceiverDelegate messageReceiverDelegate;
    public static StartGameDelegate onChordReinitializeDelegate;

    /// <summary>
    /// Shared matchmaking state that each receiver reads before acting on a call from Java.
    /// </summary>
    public static GameState currentMultiplayerState;

    public static ChordComponent instance;

    /// <summary>
    /// True only after plugin_enableChordSystem reports success; most methods return without doing
    /// anything while it is false.
    /// </summary>
    public static bool isSystemStarted = false;

    public static int PLUGIN_VERSION_CODE = 1;
    public static string connectedChannelName = string.Empty;
    /// <summary>
    /// This device's node name, learned from a 'NodeName;…' message. InviteReceiver uses it as the
    /// tie-breaker and as the prefix of channels this side creates.
    /// </summary>
    public static string playerNode = string.Empty;
    public static string opponentNode = string.Empty;

    /// <summary>
    /// Only Android can initialize. The Java entry point receives this object's name and the
    /// 'ChordReceiver' method, and the Java class handle is created only when that call succeeds.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        instance = this;
        isPluginInicialized = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.chordcomponent.ChordComponentClass", gameObject.name, "ChordReceiver", PLUGIN_VERSION_CODE);
            if (isPluginInicialized)
            {
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.chordcomponent.ChordComponentClass");
                currentMultiplayerState = GameState.NotReadyToGame;
            }
        }

        return isPluginInicialized;
    }

    /// <summary>
    /// isSystemStarted is cleared first, so a call that fails or runs off Android leaves the system
    /// stopped. The delegates are replaced before the Java call, even if that call then fails.
    /// </summary>
    public static bool EnableChordSystem(StartGameDelegate newDelegate, MessageReceiverDelegate newMessageDelegate, StartGameDelegate newOnChordReinitializeDelegate)
    {
        bool result = false;
        isSystemStarted = false;
        if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
        {
            startGameDelegate = newDelegate;
            messageReceiverDelegate = newMessageDelegate;
            onChordReinitializeDelegate = newOnChordReinitializeDelegate;
            Debug.Log ("delegats setted");
            result = instance.componentClass.CallStatic<bool>("plugin_enableChordSystem");
            isSystemStarted = result;
        }

        return result;
    }

    /// <summary>
    /// Messages separate a tag from its value with ';', as in 'NodeName;&lt;name&gt;'. Split always
    /// returns at least one element, so the length check always passes; the tagged branches read
    /// index 1. A message whose first part matches none of the three tags is passed whole, unsplit,
    /// to messageReceiverDelegate.
    /// </summary>
    public void ChordReceiver(string messageFromJava)
    {
        if (PluginParameters.pluginParameters.isDebugBuild)
            Debug.Log(messageFromJava);

        string[] parsedMessage = messageFromJava.Split(';');

        if (parsedMessage.Length > 0)
        {
            if (parsedMessage[0] == "NodeName")
            {
                playerNode = parsedMessage[1];

                if (PluginParameters.pluginParameters.isDebugBuild)
                    Debug.Log("Node name " + playerNode);
            }
            else if (parsedMessage[0] == "OnNodeLeave")
            {
                if (PluginParameters.pluginParameters.isDebugBuild)
                    Debug.Log("On leave chord node " + parsedMessage[1]);

                if (messageReceiverDelegate != null)
                {
                    // A leaving node is reported only while a game runs and the node is the
                    // current opponent; the state itself is left unchanged here.
                    if (currentMultiplayerState == GameState.InGame && opponentNode == parsedMessage[1])
                    {
                        messageReceiverDelegate("OpponentLeave");
                    }
                }
            }
            else if (parsedMessage[0] == "ReInitialize")
            {
                // Restarts only while the system is stopped and a reinitialize handler exists,
                // reusing the delegates from the last EnableChordSystem call; the handler runs
                // only if the restart succeeds.
                if (!isSystemStarted && onChordReinitializeDelegate != null)
                {
                    if (EnableChordSystem(startGameDelegate, messageReceiverDelegate, onChordReinitializeDelegate))
                    {
                        onChordReinitializeDelegate();
                    }
                }
            }
            else
            {
                if (messageReceiverDelegate != null)
                {
                    messageReceiverDelegate(messageFromJava);
                }
            }
        }
    }

    /// <summary>
    /// Acts only while ReadyToGame. The sender becomes the opponent and the state moves to
    /// WaitInviteAnswer before plugin_acceptInvite is called, so ready statuses from other nodes
    /// after that are only logged.
    /// </summary>
    public void ReadyStatusReceiver(string nodeName)
    {
        if (isSystemStarted)
        {
            if (currentMultiplayerState == GameState.ReadyToGame)
            {
                currentMultiplayerState = GameState.WaitInviteAnswer;
                opponentNode = nodeName;
                if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
                {
                    instance.componentClass.CallStatic("plugin_acceptInvite", opponentNode);
                }
            }
            else
            {
                if (PluginParameters.pluginParameters.isDebugBuild)
                    Debug.Log("Received ready status from " + nodeName + " but game denied");
            }
        }
    }

    public void InviteReceiver(string nodeName)
    {
        if (isSystemStarted)
        {
            // Accepts an invite while ready. When both nodes are waiting on each other, only the
            // side whose name sorts after the other's accepts: with playerNode 'B' and nodeName
            // 'A', 'B'.CompareTo('A') is positive, so this side creates channel 'BA', while side
            // 'A' keeps waiting for StartGameReceiver.
            if (currentMultiplayerState == GameState.ReadyToGame || (currentMultiplayerState == GameState.WaitInviteAnswer && opponentNode == nodeName && playerNode.CompareTo(nodeName) > 0))
            {
                // The channel name is this node followed by the inviter. opponentNode is set to
                // the inviter, so the connectedChannelName built next is the same string.
                if (JoinToChannel(playerNode + nodeName))
                {

                    opponentNode = nodeName;
                    currentMultiplayerState = GameState.InGame;
                    connectedChannelName = playerNode + opponentNode;

                    if (PluginParameters.pluginParameters.isDebugBuild)
                        Debug.Log("Create game channel " + connectedChannelName + " and sending invite");

                    if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
                    {
                        instance.componentClass.CallStatic("plugin_startGame", nodeName, connectedChannelName);
                    }

                    if (startGameDelegate != null)
                    {
                        startGameDelegate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The joining side accepts a channel name only while in WaitInviteAnswer. State and delegate
    /// change only if the join succeeds, so a failed join leaves it waiting.
    /// </summary>
    public void StartGameReceiver(string gameChannelName)
    {
        if (isSystemStarted)
        {
            if (currentMultiplayerState == GameState.WaitInviteAnswer)
            {
                if (JoinToChannel(gameChannelName))
                {
                    connectedChannelName = gameChannelName;
                    currentMultiplayerState = GameState.InGame;

                    if (PluginParameters.pluginParameters.isDebugBuild)
                        Debug.Log("Connected to game channel " + gameChannelName + " can start game");

                    if (startGameDelegate != null)
                    {
                        startGameDelegate();
                    }
                }
            }
        }
    }

    public static void GetNodeList()
    {
        if (isSystemStarted)
        {
            if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("getJoinedNodeList");
            }
        }
    }

    /// <summary>
    /// Returns false when the system is stopped, the plugin isn't initialized or the platform isn't
    /// Android; only the Java result can make it true.
    /// </summary>
    public static bool JoinToChannel(string channelName)
    {
        bool result = false;
        if (isSystemStarted)
        {
            if (instance.IsPluginInicialized())
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    result = instance.componentClass.CallStatic<bool>("plugin_joinToChannel", channelName);
                }
                else
                    result = false;
            }
            else
                result = false;
        }

        return result;
    }

    /// <summary>
    /// Passes an empty node name instead of a specific node.
    /// </summary>
    public static void SendMessageToAll(string message, bool isNeedSendOverPublicChannel)
    {
        if (isSystemStarted)
        {
            SendMessageToNode(string.Empty, message, isNeedSendOverPublicChannel);
        }
    }

    public static void SendMessageToOpponent(string message, bool isNeedSendOverPublicChannel)
    {
        if (isSystemStarted)
        {
            SendMessageToNode(opponentNode, message, isNeedSendOverPublicChannel);
        }
    }

    /// <summary>
    /// The message is UTF-8 encoded before the call, and the flag picks
    /// plugin_sendDataOverPublicChannel instead of plugin_sendData.
    /// </summary>
    public static void SendMessageToNode(string nodeName, string message, bool isNeedSendOverPublicChannel)
    {
        if (isSystemStarted)
        {
            if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Try send data to " + nodeName);
                if (!isNeedSendOverPublicChannel)
                {
                    instance.componentClass.CallStatic("plugin_sendData", nodeName, StrToByteArray(message));
                }
                else
                {
                    instance.componentClass.CallStatic("plugin_sendDataOverPublicChannel", nodeName, StrToByteArray(message));
                }

            }
        }
    }

    /// <summary>
    /// Both conversions use UTF-8, so ByteArrayToStr turns these bytes back into the same string.
    /// </summary>
    public static byte[] StrToByteArray(string str)
    {
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        return encoding.GetBytes(str);
    }

    public string ByteArrayToStr(byte[] dBytes)
    {
        System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
        string str = enc.GetString(dBytes);
        return str;
    }

    /// <summary>
    /// Going ready overwrites the state whatever it was, even InGame, and notifies Java. Going
    /// not-ready only downgrades ReadyToGame, so WaitInviteAnswer and InGame are kept, and Java is
    /// not told.
    /// </summary>
    public static void ReadyToGame(bool newReadyStatus)
    {
        if (isSystemStarted)
        {
            if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
            {
                if (newReadyStatus)
                {
                    currentMultiplayerState = GameState.ReadyToGame;
                    instance.componentClass.CallStatic("plugin_changeStatusToReady");
                }
                else
                {
                    if (currentMultiplayerState == GameState.ReadyToGame)
                        currentMultiplayerState = GameState.NotReadyToGame;
                }
            }
        }
    }

    /// <summary>
    /// During a game the opponent is first sent 'OpponentLeave', the same token ChordReceiver
    /// reports when an opponent leaves; then the Java side is released.
    /// </summary>
    void OnApplicationQuit()
    {
        if (isSystemStarted)
        {
            if (instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
            {
                if (currentMultiplayerState == GameState.InGame)
                {
                    SendMessageToOpponent("OpponentLeave", false);
                }
                instance.componentClass.CallStatic("plugin_releaseChord");
            }
        }
    }
    void Awake()
    {
    }
}
