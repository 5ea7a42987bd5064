// Stand-in for Photon PUN 2 and the Photon Cloud (Photon.Pun, Photon.Realtime, Photon.Pun.UtilityScripts),
// written from the scripts' calls: an in-process room server that the games of one run share.
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Realtime
{
    public class Player { public string NickName = ""; internal int score; }
    public class Room { public string Name; internal List<Player> players = new(); internal List<GameObject> objects = new(); }
    public class RoomOptions { public int MaxPlayers; }
    public class TypedLobby { public static TypedLobby Default = new(); }
    public enum DisconnectCause { ApplicationQuit }
}

namespace Photon.Pun.UtilityScripts
{
    public static class ScoreExtensions
    {
        public static int GetScore(this Player player) => player.score;
        public static void AddScore(this Player player, int scoreToAdd) => player.score += scoreToAdd;
    }
}

namespace Photon.Pun
{
    /// <summary>
    /// PhotonView is a plain Component here, while in PUN 2 it is a MonoBehaviour.
    /// </summary>
    public class PhotonView : Component
    {
        internal Player owner;
        public bool IsMine => owner == PhotonNetwork.LocalPlayer;
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
    }

    // One world's connection: its player, its room and the callbacks waiting for its next frame.
    class Client
    {
        public Player player = new();
        public bool connecting, connected;
        public string region;
        public Room room;
        public List<System.Action> queue = new();
    }

    public static class PhotonNetwork
    {
        static Dictionary<string, Room> rooms = new();
        static Dictionary<GameObject, GameObject> originals = new();
        static Client client => World.current.net ??= new Client();

        public static int SendRate, SerializationRate;
        public static Player LocalPlayer => client.player;
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsConnected => client.connected;
        public static string CloudRegion => client.region;
        public static Room CurrentRoom => client.room;
        public static Player[] PlayerList => client.room?.players.ToArray() ?? new Player[0];
        /// <summary>
        /// Always 0 in this stub; PUN returns the measured round-trip time in milliseconds.
        /// </summary>
        public static int GetPing() => 0;

        static void Each(System.Action<MonoBehaviourPunCallbacks> callback) =>
            World.current.Live.SelectMany(o => o.comps.OfType<MonoBehaviourPunCallbacks>()).Where(b => b.enabled).ToList().ForEach(callback);

        static void Post(System.Action<MonoBehaviourPunCallbacks> callback) => client.queue.Add(() => Each(callback));

        internal static void Dispatch()
        {
            var queue = client.queue.ToList();
            client.queue.Clear();
            queue.ForEach(a => a());
        }

        public static void ConnectUsingSettings()
        {
            Client c = client;
            if (c.connecting || c.connected) return;
            c.connecting = true;
            c.queue.Add(() => (c.connecting, c.connected) = (false, true));
            Post(b => b.OnConnectedToMaster());
        }

        public static void ConnectToRegion(string region)
        {
            if (!string.IsNullOrEmpty(region)) client.region = region;
            ConnectUsingSettings();
        }

        public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!rooms.TryGetValue(roomName, out Room room))
            {
                rooms[roomName] = room = new() { Name = roomName };
                Post(b => b.OnCreatedRoom());
            }
            else if (room.players.Count >= roomOptions.MaxPlayers)
            {
                // A full room raises OnCreateRoomFailed here, while PUN reports the GameFull code
                // through OnJoinRoomFailed.
                Post(b => b.OnCreateRoomFailed(32765, "Game full"));
                return;
            }
            room.players.Add(LocalPlayer);
            client.room = room;
            Post(b => b.OnJoinedRoom());
        }

        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            // PUN loads the prefab from a Resources folder and refuses to instantiate outside a
            // room; this stub looks it up in Scenes.prefabs and works without a room.
            GameObject go = Object.Instantiate(Scenes.prefabs[prefabName], position, rotation);
            go.GetComponent<PhotonView>()?.owner = LocalPlayer;
            client.room?.objects.Add(go);
            return go;
        }

        // Given a copy, it destroys the original; each world's copy goes at that world's next mirror step.
        public static void Destroy(GameObject targetGo)
        {
            GameObject original = originals.GetValueOrDefault(targetGo, targetGo);
            rooms.Values.ToList().ForEach(r => r.objects.Remove(original));
            Object.Destroy(original);
        }

        public static void LeaveRoom(bool becomeInactive = true)
        {
            Room room = client.room;
            room.players.Remove(LocalPlayer);
            room.objects.RemoveAll(o => o.world == World.current);
            if (room.players.Count == 0) rooms.Remove(room.Name);
            client.room = null;
            // PUN also calls OnLeftRoom before OnConnectedToMaster; this stub posts only the
            // latter.
            Post(b => b.OnConnectedToMaster());
        }

        // End of a world's frame: each room object of another world has a copy here that follows it.
        internal static void Mirror()
        {
            World world = World.current;
            List<GameObject> objects = client.room?.objects ?? new();
            foreach (var (copy, original) in originals.Where(p => p.Key.world == world).ToList())
                if (copy.destroyed || !objects.Contains(original))
                {
                    originals.Remove(copy);
                    copy.Kill();
                }
            foreach (GameObject original in objects.Where(o => o.world != world).ToList())
            {
                GameObject copy = originals.FirstOrDefault(p => p.Value == original && p.Key.world == world).Key;
                if (copy == null)
                {
                    originals[copy = Object.Instantiate(Scenes.prefabs[original.name], original.transform.position, original.transform.rotation)] = original;
                    copy.GetComponent<PhotonView>()?.owner = original.GetComponent<PhotonView>().owner;
                }
                copy.transform.position = original.transform.position;
                copy.transform.rotation = original.transform.rotation;
            }
        }

        // At the end of input each world quits: it leaves its room and disconnects.
        internal static void Quit()
        {
            Client c = client;
            if (c.room != null) LeaveRoom();
            if (!c.connecting && !c.connected) return;
            c.connecting = c.connected = false;
            Each(b => b.OnDisconnected(DisconnectCause.ApplicationQuit));
        }

        internal static void Reset()
        {
            rooms.Clear();
            originals.Clear();
        }
    }
}
