// Stand-in for the Mirror networking package: NetworkBehaviour, the attributes of its remote
// calls, and a network inside one process that delivers them between the host and the players.
// The weaver in stubs/Weaver turns each marked method into a call of NetworkBehaviour.Remote.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer;
        public NetworkConnectionToClient connectionToClient;

        /// <summary>Where a woven remote method hands its call: kind is Command, ClientRpc or TargetRpc.</summary>
        protected void Remote(string kind, string method, object[] args)
        {
            NetworkServer.Send(this, kind, method, args);
        }
    }

    public class NetworkConnection
    {
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
    }

    /// <summary>
    /// The participants, the host first, each with its own scene and connection. A Command runs on
    /// the host with sender set to the caller's connection, a ClientRpc on everyone, a TargetRpc on
    /// the one whose connection comes first. Calls are delivered in the order they were made; one
    /// made during a delivery waits for it to end. While a call runs, its participant's scene is used.
    /// </summary>
    public static class NetworkServer
    {
        static readonly List<NetworkBehaviour> participants = new List<NetworkBehaviour>();
        static readonly Queue<(NetworkBehaviour[] targets, MethodInfo method, object[] args)> calls = new Queue<(NetworkBehaviour[], MethodInfo, object[])>();
        static bool delivering;

        public static void Join(NetworkBehaviour participant)
        {
            participant.connectionToClient = new NetworkConnectionToClient();
            participants.Add(participant);
        }

        public static void Leave(NetworkBehaviour participant)
        {
            participants.Remove(participant);
        }

        public static void Reset()
        {
            participants.Clear();
            calls.Clear();
        }

        internal static void Send(NetworkBehaviour caller, string kind, string method, object[] args)
        {
            MethodInfo body = caller.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            IEnumerable<NetworkBehaviour> targets = participants;
            if (kind == "Command")
            {
                targets = participants.Where(p => p.isServer);
                if (body.GetParameters().LastOrDefault()?.ParameterType == typeof(NetworkConnectionToClient) && args[^1] == null)
                    args[^1] = caller.connectionToClient;
            }
            else if (kind == "TargetRpc")
            {
                targets = participants.Where(p => p.connectionToClient == args[0]);
            }
            calls.Enqueue((targets.ToArray(), body, args));
            if (delivering) return;

            delivering = true;
            Scene used = SceneManager.GetActiveScene();
            Exception failed = null;
            while (calls.Count > 0)
            {
                var call = calls.Dequeue();
                foreach (NetworkBehaviour target in call.targets.Where(participants.Contains))
                {
                    SceneManager.SetActiveScene(target.gameObject.scene);
                    try
                    {
                        call.method.Invoke(target, call.args);
                    }
                    catch (TargetInvocationException e)
                    {
                        failed ??= e.InnerException;
                    }
                }
            }
            SceneManager.SetActiveScene(used);
            delivering = false;
            if (failed != null) ExceptionDispatchInfo.Throw(failed);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
    }
}
