/*
 * Shows the assigned health on a child slider, dividing by 100 so that full health reads 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBar : MonoBehaviour
{
    public IHealth health;
    Slider progress;
    void Start()
    {
        progress = GetComponentInChildren<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        progress.value = health.GetHealth() / 100;
    }
}
