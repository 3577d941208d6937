/*
 * Exposes a health value and the GameObject that owns it.
 */
using UnityEngine;

public interface IHealth {
   float GetHealth();
   GameObject Owner{get;}
}
