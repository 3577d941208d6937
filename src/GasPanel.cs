/*
 * Draws the gas meter as a row of colored chunks and keeps it in step with UserResource. While
 * enabled it listens to OnGasCountUpdated. Each update uses the big-chunk grid when gas can still
 * be upgraded, otherwise the small-chunk grid, and hides the other. A count above the maximum
 * shows only the overload label with the number. Otherwise a coroutine flashes the chunk shines,
 * except on the refresh at enable time, then recolors the chunks and plays the update sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class GasPanel : MonoBehaviour
{
    public UIGrid bigChunksGrid;
    public UIGrid smallChunksGrid;
    public UISprite endChunk;

    public Color FilledColor = Color.blue;
    public Color EmptyColor = Color.gray;

    public AudioSource UpdatingAudio;
    public GameObject overLoadedRoot;
    public UILabel overLoadedCountLabel;

    private const float duration = 0.5f;
    private const float Rotation = 16f;

    /// <summary>
    /// Count drawn by the last finished redraw; -1 makes sure the first redraw is never skipped.
    /// </summary>
    private int _lastUnitCount = -1;

    public void OnDisable()
    {
        UserResource.Instance.OnGasCountUpdated -= UpdateUINoneInit;
    }

    public void OnEnable()
    {
        UpdateUI(true);
        UserResource.Instance.OnGasCountUpdated += UpdateUINoneInit;
    }

    public void OnClick()
    {
        GasPopUp.CreateAndShow();
    }

    public void UpdateUINoneInit()
    {
        UpdateUI(false);
    }

    private void UpdateUI(bool init = false)
    {   
        Transform targetGrid;

        if (UserResource.Instance.CanUpgradeGas)
        {
            targetGrid = bigChunksGrid.transform;
            smallChunksGrid.gameObject.SetActive(false);
        }
        else
        {
            targetGrid = smallChunksGrid.transform;
            bigChunksGrid.gameObject.SetActive(false); 
        }

        if (UserResource.Instance.GetGasCount() > UserResource.Instance.GetMaxGasCount())
        {
            UpdateWhenOverloaded();
        }
        else
        {
            overLoadedRoot.SetActive(false);
            StartCoroutine(UpdatingGasPanelUI(targetGrid, init));
        }
    }

    private void UpdateWhenOverloaded()
    {
        overLoadedRoot.SetActive(true);
        overLoadedCountLabel.text = UserResource.Instance.GetGasCount().ToString();
    }

    IEnumerator UpdatingGasPanelUI(Transform grid, bool init)
    {
        // Skips the redraw when the count is unchanged and the grid is already showing. An
        // inactive grid is always redrawn, so switching between the big and small grids still
        // colors the new one.
        if ( UserResource.Instance.GetGasCount() == _lastUnitCount && grid.gameObject.activeSelf)
        {
            yield break;
        }

        if (!init)
        {
            // Three on/off blinks of 0.1 s each, about 0.6 s in all before the colors change.
            for (int i = 0; i < 3;i++)
            {
                for (int j = 0; j < grid.childCount; j++)
                {
                    grid.GetChild(j).Find("shine").GetComponent<UISprite>().alpha = 0.3f;
                }
                endChunk.transform.Find("shine").GetComponent<UISprite>().alpha = 0.3f;

                yield return new WaitForSeconds(0.1f);

                for (int j = 0; j < grid.childCount; j++)
                {
                    grid.GetChild(j).Find("shine").GetComponent<UISprite>().alpha = 0.0f;
                }
                endChunk.transform.Find("shine").GetComponent<UISprite>().alpha = 0.0f;

                yield return new WaitForSeconds(0.1f);
            }  
        }

        grid.gameObject.SetActive(true);

        // Grid children stand for units 1 to max-1 and endChunk for the last unit, so the grid
        // needs at least max-1 children. Example: with max 5 and gas 3, children 0 to 2 are
        // filled, child 3 is empty, and endChunk is empty because it fills only at 5 of 5.
        for (int i = 0, count = UserResource.Instance.GetMaxGasCount(); i < count - 1; i++)
        {
            UISprite targetUnit = grid.GetChild(i).GetComponent<UISprite>();
            targetUnit.color = ((i + 1) <= UserResource.Instance.GetGasCount() ? FilledColor : EmptyColor);
        }

        endChunk.color = (UserResource.Instance.GetMaxGasCount() == UserResource.Instance.GetGasCount() ? FilledColor : EmptyColor);

        if (!init && UpdatingAudio != null)
        {
            UpdatingAudio.Play();
        }

        _lastUnitCount = UserResource.Instance.GetGasCount();
    }
}
