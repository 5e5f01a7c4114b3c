// Stand-in for Photon PUN's PhotonNetwork: whether this client is the room's master, and room objects made from the
// prefabs that the game keeps under their resource paths; each is printed as PUN would send it to the room.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static bool IsMasterClient { get; internal set; }

        /// <summary>The game's Resources, by path.</summary>
        internal static readonly Dictionary<string, GameObject> prefabs = new();

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation)
        {
            Console.WriteLine($"[Photon] room object {prefabName} at {position}");
            return prefabs.TryGetValue(prefabName, out var prefab) ? UnityEngine.Object.Instantiate(prefab, position, rotation) : null;
        }
    }
}
