/*
 * Marker attribute with no members. RegisterCustomTypes numbers the types that carry it.
 */
using System;

public class PhotonSerializable : Attribute
{
}
