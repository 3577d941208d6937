/*
 * Three quality tiers: Good explicitly at 0, then Perfect and Fantastic.
 */
using UnityEngine;

public enum QualityType
{
    Good = 0,
    Perfect,
    Fantastic
}
