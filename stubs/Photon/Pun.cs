// Stand-in for the network engine (Photon.Pun, Photon.Realtime and its utility scripts): a local,
// in-process stand-in for the game's server. Connecting, rooms, players and instantiation happen
// here and now, with no traffic. Another client joins the room only through the host (Host.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public int ActorNumber { get; internal set; }
        public string NickName { get; set; } = "";
        public bool IsLocal => this == Pun.PhotonNetwork.LocalPlayer;
    }

    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class Room
    {
        internal readonly List<Player> players = new List<Player>();
        public string Name { get; internal set; }
        public byte MaxPlayers { get; internal set; }
        public int PlayerCount => players.Count;
    }

    public class AppSettings
    {
        public string AppIdChat { get; set; } = "";
    }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    public class ServerSettings
    {
        public AppSettings AppSettings { get; } = new AppSettings();
    }

    public class PhotonView : MonoBehaviour
    {
        public Player Owner { get; internal set; }
        // An object that no player owns belongs to the local client.
        public bool IsMine => Owner == null || Owner == PhotonNetwork.LocalPlayer;
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    // A script that takes the network's callbacks while it is enabled.
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.callbackTargets.Add(this);
        public virtual void OnDisable() => PhotonNetwork.callbackTargets.Remove(this);
        public virtual void OnConnectedToMaster() { }
    }

    public static class PhotonNetwork
    {
        internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        internal static readonly List<MonoBehaviourPunCallbacks> callbackTargets = new List<MonoBehaviourPunCallbacks>();
        static int lastActor;
        public static ServerSettings PhotonServerSettings { get; internal set; } = new ServerSettings();
        public static bool IsConnected { get; private set; }
        public static Player LocalPlayer { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static bool InRoom => CurrentRoom != null;

        internal static void Reset()
        {
            rooms.Clear();
            callbackTargets.Clear();
            IsConnected = false;
            LocalPlayer = null;
            CurrentRoom = null;
            PhotonServerSettings = new ServerSettings();
        }

        internal static Player NewPlayer(string nickName) => new Player { ActorNumber = ++lastActor, NickName = nickName };

        public static bool ConnectUsingSettings()
        {
            IsConnected = true;
            LocalPlayer ??= NewPlayer("");
            foreach (var target in callbackTargets.ToArray()) if (target) target.OnConnectedToMaster();
            return true;
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!IsConnected || InRoom) return false;
            if (!rooms.TryGetValue(roomName, out var room))
                rooms[roomName] = room = new Room { Name = roomName, MaxPlayers = roomOptions?.MaxPlayers ?? 0 };
            if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers) return false;
            room.players.Add(LocalPlayer);
            CurrentRoom = room;
            return true;
        }

        // Clones the registered prefab of that name; its PhotonView belongs to the local player.
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom) { Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects when the client is in a room."); return null; }
            var prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null) { Debug.LogError("Failed to Load prefab " + prefabName); return null; }
            var go = Object.Instantiate(prefab, position, rotation);
            foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.Owner = LocalPlayer;
            }
            return go;
        }
    }
}

namespace Photon.Pun.UtilityScripts
{
    using Photon.Realtime;

    public static class PunPlayerScores
    {
        public const string PlayerScoreProp = "score";
        public static void SetScore(this Player player, int newScore) => player.properties[PlayerScoreProp] = newScore;
        public static int GetScore(this Player player) => player.properties.TryGetValue(PlayerScoreProp, out var s) ? (int)s : 0;
    }
}
