/*
 * Holds one daily reward slot's highlight, tick mark and claim effect hooks.
 */
using UnityEngine;

public class DailyRewardItem : MonoBehaviour
{
    public GameObject backLight;
    public GameObject tick;

    public InvokeJob ClaimSoundEffect;
    public InvokeJob ClaimParticleEffect;
}
