/*
 * Declares a callback type that takes a Unity Collision and returns nothing.
 */
using UnityEngine;

public delegate void CollisionFunc(Collision collision);
