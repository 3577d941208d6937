/*
 * Holds inspector references to three dashboard buttons and the bottom grid, and has no methods.
 */
using UnityEngine;

public class RegionObjectActivator : MonoBehaviour
{

    public GameObject RateUsButton;
    public GameObject EydiButton;
    public GameObject XboxTournamentButton;

    public UIGrid BottomDashboardGrid;
}
