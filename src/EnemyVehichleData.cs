/*
 * Serializable record for one enemy vehicle: its object, kind, ID, activation distance, escort
 * flag and hidden extra data.
 */
using UnityEngine;

[System.Serializable]
public struct EnemyVehichleData {
   public enum Type {Car, Copter, Motor};
   public GameObject Obj;
   public int DistToActive;
   public Type type;
   public string ID;
   public bool IsScort;
   [HideInInspector] public System.Object extraData;
}
