/*
 * Serializable set of four on/off classic-mode car upgrades, all off by default.
 */
using System;

[Serializable]
public class CarClassicItems
{
    public bool FullNitroVolume = false;
    public bool x2NitroPower = false;
    public bool x2NitroVolume = false;
    public bool x2Brake = false;
}
