/*
 * On click, lowers the linked slot's count by one, but only when the count is positive and the
 * manager's MinesItem returns true for that item type.
 */
using UnityEngine;

public class MinesScr : MonoBehaviour 
{
    public ItemSlot Slot;
    private CareerGarageUIManager Manager;

	// Use this for initialization
	void Start () {
        Manager = FindObjectOfType<CareerGarageUIManager>();
	}
	
	void OnClick()
	{
        if ( Slot.Filled > 0 )
        {
            if (Manager.MinesItem(Slot.type))
            {
                Slot.Filled -= 1;
            }
            
        }
        
	}
}
