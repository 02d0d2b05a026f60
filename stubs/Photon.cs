// Stand-in for Photon PUN and the game server behind it: one room in this process, no network. This client joins
// first, so it is the master. A second player joins and leaves only through JoinOther and LeaveOther, which the host
// calls in that player's place; what that player's client runs of an RPC is the host's to play, told by OnRpcToOthers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>A missing key gives null.</summary>
        public new object this[object key] { get => TryGetValue(key, out object value) ? value : null; set => base[key] = value; }
        internal void Merge(Hashtable changes) { foreach (var change in changes) base[change.Key] = change.Value; }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}

public class PunRPC : Attribute { }
public class PunTurnManager { }
public enum PhotonTargets { All, Others }
public enum ReceiverGroup { Others, All }
public class RaiseEventOptions { public ReceiverGroup Receivers; }
public delegate void EventCallback(byte eventCode, object content, int senderId);

public class PhotonPlayer
{
    public readonly int ID;
    public string NickName;
    public bool IsInactive;
    public readonly Hashtable customProperties = new Hashtable();

    internal PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }
    public Hashtable CustomProperties => customProperties;
    public bool IsMasterClient => PhotonNetwork.playerList.FirstOrDefault() == this;
    /// <summary>Changes are merged at once, for any player.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet) => customProperties.Merge(propertiesToSet);
    /// <summary>The next player by ID, wrapping to the first.</summary>
    public PhotonPlayer GetNext() => PhotonNetwork.playerList.FirstOrDefault(p => p.ID > ID) ?? PhotonNetwork.playerList[0];
}

public class Room
{
    public readonly Hashtable CustomProperties = new Hashtable();
    public int PlayerCount => PhotonNetwork.playerList.Length;
    public int playerCount => PlayerCount;
    public void SetCustomProperties(Hashtable propertiesToSet) => CustomProperties.Merge(propertiesToSet);
}

public class PhotonView : MonoBehaviour
{
    public PhotonPlayer owner;
    public bool isMine => owner != null && owner == PhotonNetwork.player;
    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

    // Runs here when the target is All; the other clients are told.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RpcToOthers(this, methodName, parameters);
        if (target != PhotonTargets.All) return;
        foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
            foreach (MethodInfo method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC)))
                    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, parameters ?? new object[0], null);
    }
}

public static class PhotonNetwork
{
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static readonly List<PhotonView> views = new List<PhotonView>();

    public static EventCallback OnEventCall;
    // An RPC for the clients not in this process, which the host plays.
    public static event Action<PhotonView, string, object[]> OnRpcToOthers;

    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer[] playerList => players.ToArray();
    public static PhotonPlayer[] otherPlayers => players.Where(p => p != player).ToArray();
    public static bool isMasterClient => player != null && player.IsMasterClient;
    /// <summary>The room is in this process: no time passes on the way.</summary>
    public static int GetPing() => 0;

    /// <summary>This client makes a new room and is its first player.</summary>
    public static void JoinRoom(string nickName)
    {
        players.Clear();
        views.Clear();
        OnRpcToOthers = null;
        room = new Room();
        players.Add(player = new PhotonPlayer(1, nickName));
        Tell(b => b.OnJoinedRoom());
    }

    // Another player joins, and brings its object.
    public static PhotonPlayer JoinOther(string nickName, Hashtable properties, string prefabName, Vector3 position)
    {
        var other = new PhotonPlayer(players.Max(p => p.ID) + 1, nickName);
        other.SetCustomProperties(properties);
        players.Add(other);
        Spawn(other, prefabName, position, Quaternion.identity);
        Tell(b => b.OnPhotonPlayerConnected(other));
        return other;
    }

    /// <summary>Another player leaves; its objects go with it.</summary>
    public static void LeaveOther(PhotonPlayer other)
    {
        players.Remove(other);
        Clean(other);
        Tell(b => b.OnPhotonPlayerDisconnected(other));
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        Clean(null);
        Tell(b => b.OnLeftRoom());
        players.Clear();
        room = null;
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) => Spawn(player, prefabName, position, rotation);

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (options.Receivers == ReceiverGroup.All)
            OnEventCall?.Invoke(eventCode, eventContent, player.ID);
        return true;
    }

    public static void LoadLevel(int levelNumber) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelNumber);
    public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

    internal static void RpcToOthers(PhotonView view, string methodName, object[] parameters) => OnRpcToOthers?.Invoke(view, methodName, parameters);

    static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load(prefabName);
        prefab.GetComponent<PhotonView>().owner = owner;
        GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
        views.Add(copy.GetComponent<PhotonView>());
        return copy;
    }

    // Destroys the given player's objects, or all.
    static void Clean(PhotonPlayer owner)
    {
        foreach (PhotonView view in views.Where(v => owner == null || v.owner == owner).ToList())
        {
            UnityEngine.Object.Destroy(view.gameObject);
            views.Remove(view);
        }
    }

    static void Tell(Action<Photon.PunBehaviour> callback)
    {
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) callback(behaviour);
    }
}
