/*
 * Declares a single parameterless Init method for implementers to provide.
 */
using UnityEngine;
using UnityEngine.UI;

public interface Iinitializable
{
    void Init();
}
