/*
 * Tournament card limited to one car class, added on top of TournamentCardData.
 */
using System;
using UnityEngine;

[Serializable]
public class ClassTournamentData : TournamentCardData
{
    public CarData.Class tournamentClass;
}
