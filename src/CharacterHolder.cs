using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the player car: the gunners seated in the garage, one per place. DoJob, run when the race is
/// chosen, takes one energy point from each seated character and saves it.
/// </summary>
public class CharacterHolder : MonoBehaviour
{
    Dictionary<CharacterPlace, GameObject> characters = new Dictionary<CharacterPlace, GameObject>();
    CareerGarageUIManager manager;

    /// <summary>
    /// A second character for the same place replaces the first.
    /// </summary>
    public void AddCharacterToCollection(CharacterPlace place, GameObject character, CareerGarageUIManager manager)
    {
        this.manager = manager;
        GameObject old;
        if (characters.TryGetValue(place, out old) && old != null && old != character)
        {
            Destroy(old);
        }
        characters[place] = character;
    }

    public void DoJob()
    {
        if (manager == null || characters.Count == 0)
            return;
        foreach (KeyValuePair<CharacterPlace, GameObject> seat in characters)
        {
            if (seat.Value == null)
                continue;
            BaseCareerItemsData.CharacterData data = manager.GetCharacterData(seat.Key);
            data.Energy = Mathf.Max(0, data.Energy - 1);
        }
        manager.SaveData();
        manager.OnEnergyOfCharactersChanged();
    }
}
