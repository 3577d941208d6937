/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class LeaderbordAwardMenu : MonoBehaviour
{
}
