// Stand-in for Photon PUN's client (PhotonNetwork, PhotonView, the callbacks): offline mode, and
// online play against PhotonServer, an in-process stand-in of the server. No sockets, no address.
// Online answers arrive on a later frame, as from a server; offline ones at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    /// <summary>
    /// This struct carries nothing in this stub, whereas PUN's holds the sender and the view.
    /// </summary>
    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    // Values written in order and read back in that order, as they were sent.
    public class PhotonStream
    {
        readonly List<object> data;
        int read;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            data = new List<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }
        public bool IsReading => !IsWriting;
        public void SendNext(object obj) => data.Add(obj);
        public object ReceiveNext() => data[read++];
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }

    public class PhotonView : MonoBehaviour
    {
        // Null for an object of the scene, which the master client runs.
        public Player Owner;
        public bool IsMine => Owner == null ? PhotonNetwork.IsMasterClient : Owner.IsLocal;

        // Runs at once where the local client is a target; calls meant only for others go nowhere.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target == RpcTarget.All || target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient)
                Execute(methodName, parameters);
        }

        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            if (targetPlayer != null && targetPlayer.IsLocal) Execute(methodName, parameters);
        }

        internal void Execute(string methodName, object[] parameters)
        {
            foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                var m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.IsDefined(typeof(PunRPC)))
                    m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, parameters, null);
            }
        }
    }

    class PhotonHandler : MonoBehaviour
    {
        void Update() => PhotonNetwork.Dispatch();
    }

    public static class PhotonNetwork
    {
        public static ServerSettings PhotonServerSettings = new ServerSettings();
        public static string CloudRegion { get; internal set; }
        public static Player LocalPlayer { get; internal set; } = new Player();
        public static Room CurrentRoom { get; internal set; }
        internal static bool connected, offlineMode;
        internal static readonly Queue<Action> pending = new Queue<Action>();
        static PhotonHandler handler;

        public static bool OfflineMode
        {
            get => offlineMode;
            set
            {
                if (value == offlineMode) return;
                offlineMode = connected = value;
                CurrentRoom = null;
                if (value) Raise(c => c.OnConnectedToMaster());
            }
        }

        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsMasterClient => offlineMode || LocalPlayer.IsMasterClient;
        public static int CountOfRooms => PhotonServer.rooms.Count;
        public static int CountOfPlayers => PhotonServer.rooms.Sum(r => r.PlayerCount) + (connected && !offlineMode && CurrentRoom == null ? 1 : 0);

        public static bool ConnectUsingSettings() => ConnectToRegion(PhotonServerSettings.AppSettings.FixedRegion);

        // Refused until a connection has closed, as a disconnect closes it on a later frame.
        public static bool ConnectToRegion(string region)
        {
            if (connected)
            {
                Debug.Log("ConnectToRegion refused: not disconnected yet");
                return false;
            }
            connected = true;
            Later(() =>
            {
                CloudRegion = region;
                Raise(c => c.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (CurrentRoom != null && !offlineMode) PhotonServer.Remove(LocalPlayer);
            CurrentRoom = null;
            offlineMode = false;
            pending.Clear();
            Later(() =>
            {
                connected = false;
                Raise(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            var room = new Room(roomName, roomOptions?.MaxPlayers ?? 0);
            if (offlineMode)
            {
                Join(room, true);
                return true;
            }
            Later(() =>
            {
                if (PhotonServer.rooms.Any(r => r.Name == roomName))
                {
                    Raise(c => c.OnCreateRoomFailed(32766, "a room named " + roomName + " is already there"));
                    return;
                }
                PhotonServer.rooms.Add(room);
                Join(room, true);
            });
            return true;
        }

        /// <summary>
        /// This stub accepts the call in any connection state. PUN instead refuses it and returns
        /// false when not connected and ready on the master server.
        /// </summary>
        public static bool JoinRoom(string roomName)
        {
            Later(() =>
            {
                var room = PhotonServer.rooms.FirstOrDefault(r => r.Name == roomName);
                if (room == null || room.IsFull)
                    Raise(c => c.OnJoinRoomFailed(32758, room == null ? "no room named " + roomName : "the room is full"));
                else
                    Join(room);
            });
            return true;
        }

        public static bool JoinRandomRoom()
        {
            Later(() =>
            {
                var room = PhotonServer.rooms.FirstOrDefault(r => r.IsOpen && !r.IsFull);
                if (room == null) Raise(c => c.OnJoinRandomFailed(32760, "no open room"));
                else Join(room);
            });
            return true;
        }

        static void Join(Room room, bool created = false)
        {
            room.Add(LocalPlayer);
            CurrentRoom = room;
            if (created) Raise(c => c.OnCreatedRoom());
            Raise(c => c.OnJoinedRoom());
        }

        /// <summary>
        /// becomeInactive is ignored here. PUN uses it to keep the leaving player as inactive in
        /// the room.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (offlineMode)
            {
                CurrentRoom = null;
                Raise(c => c.OnLeftRoom());
                return true;
            }
            Later(() =>
            {
                if (CurrentRoom == null) return;
                PhotonServer.Remove(LocalPlayer);
                CurrentRoom = null;
                Raise(c => c.OnLeftRoom());
                Raise(c => c.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>
        /// The group argument is ignored in this stub, whereas PUN gives the object that interest
        /// group.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0) =>
            Spawn(LocalPlayer, prefabName, position, rotation);

        internal static GameObject Spawn(Player owner, string prefabName, Vector3 position, Quaternion rotation)
        {
            var go = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
            go.GetComponent<PhotonView>().Owner = owner;
            return go;
        }

        /// <summary>
        /// This stub destroys the object only locally and checks no ownership. PUN instead removes
        /// it for every client and refuses objects the local client may not destroy.
        /// </summary>
        public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);

        internal static void Raise(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (var c in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                try { callback(c); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Later(Action answer)
        {
            if (handler == null) handler = new GameObject("PhotonHandler").AddComponent<PhotonHandler>();
            pending.Enqueue(answer);
        }

        internal static void Dispatch()
        {
            while (pending.Count > 0) pending.Dequeue()();
        }
    }
}
