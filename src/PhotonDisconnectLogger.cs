/*
 * Groups private static handlers named after disconnect causes. Each body is empty, so calling one
 * has no effect.
 */
using UnityEngine;

public class PhotonDisconnectLogger
{
    static void MaxCCU()
    {
    }

    static void DisconnectByClientTimeout()
    {
    }

    static void DisconnectByServerTimeout()
    {
    }

    static void DisconnectByServerLogic()
    {
    }

    static void DisconnectByServerUserLimit()
    {
    }

    static void InternalReceiveException()
    {
    }

    static void InvalidRegion()
    {
    }
}
