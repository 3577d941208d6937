/*
 * Keeps one reachable instance, and later copies remove their own component. On Start it registers
 * the root GameObject of each UIRoot by the root's name, skipping roots with Achievements, and
 * hides all but defaultMenu. Show activates one registered menu, sends it a Show message and
 * deactivates the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Open menus will be collected when the component enable.
/// So just make sure that gameobject is active whent the scene is loaded or gameObject is moved to dontDestroyOnLoad.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public string defaultMenu;

    public static MenuManager Instance
    {
        get
        {
            if (instance != null)
                return instance;
            // Throws rather than returning null when no manager has run Awake.
            throw new System.Exception("There is no MenuManager in this scene.");
        }
    }
    private static MenuManager instance;

    [HideInInspector]
    public Dictionary<string, GameObject> Menus = new Dictionary<string, GameObject>();

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }
    private void Start()
    {
        foreach (var panel in FindObjectsOfType<UIRoot>())
        {
            if (panel.transform.root.GetComponent<Achievements>())
                continue;
            // Add throws on a repeated name, e.g. two UIRoots under one root object.
            Menus.Add(panel.transform.root.name, panel.transform.root.gameObject);
            if (panel.transform.root.name != defaultMenu)
                panel.transform.root.gameObject.SetActive(false);
        }
    }

    public void Show(string MenuName)
    {
        // An unknown name throws before any menu is hidden.
        if (!Menus.ContainsKey(MenuName))
            throw new System.Exception(MenuName + " Menu was not found.");
        foreach (var panel in Menus)
        {
            if (panel.Key == MenuName)
            {
                panel.Value.SetActive(true);
                panel.Value.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
            }
            else
                panel.Value.SetActive(false);
        }
    }

    public GameObject GetMenu(string MenuName)
    {
        return Menus.ContainsKey(MenuName) ? Menus[MenuName] : null;
    }

}
