/*
 * Component holding a single ShieldValue setting, defaulting to 1.
 */
using UnityEngine;

public class HealthShield : MonoBehaviour
{
	public float ShieldValue = 1;
}
