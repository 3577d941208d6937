/*
 * Sets up a chat bubble when it is placed: one widget set is enabled and another disabled, and on
 * the right side each enabled widget's sprite is mirrored horizontally.
 */
using UnityEngine;

public class ChatDialogBox : MonoBehaviour
{
    public enum Direction
    {
        Left, Right
    }
    public UIWidget[] widgetsToEnable;
    public UIWidget[] widgetsToDisable;

    public void Placed(Direction direction)
    {
        for (int i = 0; i < widgetsToEnable.Length; i++)
        {
            widgetsToEnable[i].enabled = true;
            if (direction == Direction.Right)
            {
                // This needs a UISprite on each enabled widget; the Left direction leaves flip as
                // it was.
                widgetsToEnable[i].GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
            }
        }
        for (int i = 0; i < widgetsToDisable.Length; i++)
        {
            widgetsToDisable[i].enabled = false;
        }
    }
}
