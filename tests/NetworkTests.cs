/*
 * Exercises the Photon-based multiplayer components against Host's simulated network. Prefab
 * registers an object under an inactive holder so it can be fetched by name like an asset. Remote
 * makes a copy owned by a second joined player, to act as another client's object. StartMulti
 * builds the info text, ConnectToServer and NewMulti, and tests step through their timeline with
 * Host.Run. The other tests create ConnectToServer themselves and advance single frames before
 * checking ownership-dependent behaviour, player counts, scores and chat UI.
 */
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : GameTest
{
    /// <summary>
    /// Unity's Vector3 == treats vectors within about 1e-5 as equal, a much tighter check than
    /// MenuTests' 1e-3 tolerance.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => Assert.True(a == b, a + " != " + b);

    // A prefab under an inactive holder stays out of the running scene, as an asset does.
    static GameObject Prefab(string name)
    {
        var holder = Make("Assets");
        holder.SetActive(false);
        var go = Make(name, holder);
        go.AddComponent<PhotonView>();
        // Registering under the object's own name lets PhotonNetwork.Instantiate and the spawn
        // code find it by that string.
        Host.Register(name, go);
        return go;
    }

    static GameObject Remote(GameObject prefab, Vector3 at)
    {
        var copy = Object.Instantiate(prefab, at, Quaternion.identity);
        // Ownership goes to a newly joined player, so from the local client's side this copy's
        // view is not its own.
        Host.SetOwner(copy.GetComponent<PhotonView>(), Host.JoinOtherPlayer("Other"));
        return copy;
    }

    static Text StartMulti()
    {
        var info = Make<Text>("INFOTEXT");
        Make<ConnectToServer>("Network");
        Make<NewMulti>("Multi");
        return info;
    }

    [Fact]
    public void JoinsRoomAndSpawnsPlayerAfter25Seconds()
    {
        // The prefab's own position is set away from the origin to show the spawn ignores it: the
        // clone must appear at (0, 0, 0).
        Prefab("PlayerNetworked").transform.position = new Vector3(4, 5, 6);
        var info = StartMulti();
        // Just before 25 seconds the text reads LANCEMENT ! and no clone exists. Just after, a
        // locally owned clone exists and the text is DONE !.
        Host.Run(24.9f);
        Assert.Equal("LANCEMENT !", info.text);
        Assert.Null(GameObject.Find("PlayerNetworked(Clone)"));
        Host.Run(0.2f);
        var view = GameObject.Find("PlayerNetworked(Clone)").GetComponent<PhotonView>();
        Near(Vector3.zero, view.transform.position);
        Assert.True(view.Owner.IsLocal);
        Assert.Equal("DONE !", info.text);
    }

    static Transform Hand(string anchor, Vector3 bone)
    {
        // Builds the chain anchor, OVRHandPrefab, Hand_WristRoot, Hand_Index1 under the given
        // anchor name, then places the index bone.
        var b = Make("Hand_Index1", Make("Hand_WristRoot", Make("OVRHandPrefab", Make(anchor)))).transform;
        b.position = bone;
        return b;
    }

    [Fact]
    public void OwnAvatarMirrorsHeadAndHandsRemoteCopyIsLeftAlone()
    {
        var avatar = Prefab("PlayerNetworked");
        avatar.AddComponent<Synchronise>();
        Make("Head", avatar);
        Make("Hand_Index1", Make("Left", avatar));
        Make("Hand_Index1", Make("Right", avatar));
        var rig = Make("OVRPlayerController").transform;
        rig.position = new Vector3(1, 0, 2);
        // The rig is turned 90° about y, so the spawned avatar must copy rotation as well as
        // position.
        rig.rotation = Quaternion.Euler(0, 90, 0);
        var eye = Make("CenterEyeAnchor").transform;
        var left = Hand("LeftHandAnchor", new Vector3(-1, 1, 0));
        var right = Hand("RightHandAnchor", new Vector3(1, 1, 0));
        StartMulti();
        Host.Run(25.1f);
        var mine = GameObject.Find("PlayerNetworked(Clone)").transform;
        Near(rig.position, mine.position);
        Assert.True(rig.rotation == mine.rotation);
        // A copy owned by another player, created at (5, 0, 0) after the spawn, must keep its head
        // and hands in place while the local avatar follows the moved eye and bones.
        var other = Remote(avatar, new Vector3(5, 0, 0)).transform;
        Host.Frame();
        eye.position = new Vector3(2, 1.7f, 3);
        left.position = new Vector3(-2, 1, 1);
        right.position = new Vector3(2, 1, 1);
        Host.Frame();
        // One frame after the moves, the local avatar's Head and both Hand_Index1 children sit
        // exactly on the eye and index-bone positions.
        Near(eye.position, mine.Find("Head").position);
        Near(left.position, mine.Find("Left/Hand_Index1").position);
        Near(right.position, mine.Find("Right/Hand_Index1").position);
        Near(new Vector3(5, 0, 0), other.position);
        Near(new Vector3(5, 0, 0), other.Find("Head").position);
        Near(new Vector3(5, 0, 0), other.Find("Left/Hand_Index1").position);
    }

    [Fact]
    public void OwnSkeletonHiddenRemoteDrawsJointLine()
    {
        var bone = Prefab("Bone");
        bone.AddComponent<MeshRenderer>();
        bone.AddComponent<LineRenderer>();
        var sync = bone.AddComponent<SkeletonSync>();
        // The joint sits one unit above the bone, so a remote line runs from the bone to bone +
        // up: (7, 1, 0) to (7, 2, 0).
        sync.attachedTo = Make("Joint", bone);
        sync.attachedTo.transform.localPosition = Vector3.up;
        Make<ConnectToServer>("Network");
        // One frame lets ConnectToServer connect before PhotonNetwork.Instantiate is called.
        Host.Frame();
        var mine = PhotonNetwork.Instantiate("Bone", Vector3.zero, Quaternion.identity);
        var other = Remote(bone, new Vector3(3, 0, 0));
        Host.Frame();
        // The locally owned bone hides both its mesh and its line.
        Assert.False(mine.GetComponent<MeshRenderer>().enabled);
        Assert.False(mine.GetComponent<LineRenderer>().enabled);
        other.transform.position = new Vector3(7, 1, 0);
        Host.Frame();
        var line = other.GetComponent<LineRenderer>();
        Assert.True(other.GetComponent<MeshRenderer>().enabled && line.enabled);
        Near(new Vector3(7, 1, 0), line.GetPosition(0));
        Near(new Vector3(7, 2, 0), line.GetPosition(1));
    }

    [Fact]
    public void CountsPlayersInRoomAsTheyJoin()
    {
        Make<ConnectToServer>("Network");
        var text = Make<Text>("Count");
        text.gameObject.AddComponent<PlayersCount>();
        Host.Frame();
        // The local player is included, so the count reads 1 before anyone else joins.
        Assert.Equal("1 PLAYERS CONNECTED", text.text);
        Host.JoinOtherPlayer("Other");
        Host.Frame();
        Assert.Equal("2 PLAYERS CONNECTED", text.text);
    }

    [Fact]
    public void ScoreSentToLocalPlayerOnceEachChange()
    {
        // A score set before connecting must reach the local player once connected. A value
        // written directly on the player (9) survives while the helper still holds 3, and only a
        // new helper value (4) is sent.
        var helper = Make<ScoreHelper>("Score");
        helper.Score = 3;
        Host.Frame();
        Make<ConnectToServer>("Network");
        Host.Frame();
        var me = PhotonNetwork.LocalPlayer;
        Assert.Equal(3, me.GetScore());
        me.SetScore(9);
        Host.Frame();
        Assert.Equal(9, me.GetScore());
        helper.Score = 4;
        Host.Frame();
        Assert.Equal(4, me.GetScore());
    }

    [Fact]
    public void ChatAppIdWarningUntilSet()
    {
        var checker = Make<ChatAppIdCheckerUI>("Checker");
        checker.Description = Make<Text>("Description");
        Host.Frame();
        Assert.StartsWith("<Color=Red>WARNING:</Color>", checker.Description.text);
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat";
        Host.Frame();
        // Once a chat app id is set, the warning is replaced by empty text.
        Assert.Equal("", checker.Description.text);
    }

    [Fact]
    public void ChannelSelectorSetsAndShowsChannel()
    {
        var chat = Make<ChatGui>("ChatGui");
        var selector = Make<ChannelSelector>("Channel");
        // The label is a child of the selector and shows the selected channel name.
        var label = Make<Text>("Label", selector.gameObject);
        selector.SetChannel("Region");
        Assert.Equal("Region", selector.Channel);
        Assert.Equal("Region", label.text);
        // A click passes the selector's channel on to the ChatGui object.
        selector.OnPointerClick(new PointerEventData());
        Assert.Equal("Region", chat.selectedChannelName);
    }
}
