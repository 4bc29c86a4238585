/*
 * Holds one static player name, shared by all code, defaulting to "SinNombre".
 */
using UnityEngine;

public static class PlayerData
{
    public static string playerName = "SinNombre";
}
