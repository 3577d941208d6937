/*
 * Each time it is enabled, has the message agent fill the grid for this object's menu.
 */
using SimpleJSON;
using UnityEngine;

public class MessagePopUp : MonoBehaviour
{
    public MessageAgent agent;
    public UIGrid grid;

    public void OnEnable()
    {
        agent.FillInMessageGridChoices(grid, GetComponent<MenuControlBase>());
    }
}
