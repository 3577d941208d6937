/*
 * Implementers report, through GetHandledIds, the string IDs they handle.
 */
using UnityEngine;

public interface IPaymentListener
{
    string[] GetHandledIds();
}
