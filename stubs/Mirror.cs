// Stand-in for Mirror as a host, server and client in one process: a [Command] or [ClientRpc] method is simply called.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class SyncVarAttribute : System.Attribute
    {
    }

    public class CommandAttribute : System.Attribute
    {
    }

    public class ClientRpcAttribute : System.Attribute
    {
    }

    public class ClientAttribute : System.Attribute
    {
    }

    public class ServerAttribute : System.Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool hasAuthority => GetComponent<NetworkIdentity>()?.hasAuthority == true;
    }

    public class NetworkIdentity : Component
    {
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        public uint netId;
        // The host gives it to the local player alone.
        public bool hasAuthority;
    }

    public static class NetworkServer
    {
        public static bool active;
        static uint lastId;

        public static void Spawn(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            identity.netId = ++lastId;
            NetworkIdentity.spawned[identity.netId] = identity;
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity.spawned.Remove(obj.GetComponent<NetworkIdentity>().netId);
            Object.Destroy(obj);
        }
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public class SyncList<T> : List<T>
    {
    }

    public class NetworkTransformChild : Component
    {
        public Transform target;
    }
}
