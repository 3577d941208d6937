/*
 * Builds the career level-select summary from the mode's save file. It reads CopData.data or
 * WantedData.data, falling back to 20 empty elements when no elements were read, then counts
 * passed levels and stars and writes the totals. It then centers the level list on the first
 * unfinished level's card. Each level can earn three stars, from its task-done, time and health
 * flags.
 */
using UnityEngine;
using System.Collections;
using System;

public class RestoreWaveStatues : MonoBehaviour, IEzSaver
{
    int PassedLevels = 0;
    int Stars = 0;
    public UILabel StarsLabel;
    public UILabel LevelLabel;
    public UIScrollView Scroll;

    CareerSaveData data;

    int[] StarsSpecific;

    void Start()
    {
        // Sized for 20 levels, matching GetDefaultData.
        StarsSpecific = new int[20];
        string fileName = "CopData";
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            fileName = "WantedData";
        }

        data = this.ReadFromFile<CareerSaveData>(fileName + ".data");
        // A read that yields no Elements is replaced by 20 default entries.
        if (data.Elements == null)
        {
            data = GetDefaultData();
        }

        bool[] PreviousLevelAvailability = new bool[20];
        // Task done adds one passed level and one star. Time and health each add a star on their
        // own. For example, done, no time and health gives 2 stars and 1 passed level.
        for (int i = 0; i < data.Elements.Length; i++)
        {
            bool done = data.Elements[i].TaskDone;
            StarsSpecific[i] = 0;
            if (done)
            {
                PassedLevels += 1;
                Stars += 1;
                StarsSpecific[i] += 1;
                PreviousLevelAvailability[i] = true;
            }
            else
            {
                PreviousLevelAvailability[i] = false;
            }
            if (data.Elements[i].Time)
            {
                Stars += 1;
                StarsSpecific[i] += 1;
            }
            if (data.Elements[i].Health)
            {
                Stars += 1;
                StarsSpecific[i] += 1;
            }
        }

        SetUIProperties();

        CopLevelCard[] cards = FindObjectsOfType<CopLevelCard>();
        bool Findamark = false;
        // Stops at the first i whose previous level is unfinished and centers card i - 1, which is
        // the first unfinished level. With levels 0 and 1 done and 2 not, card 2 is centered when
        // i reaches 3.
        for (int i = 0; i <= data.Elements.Length; i++)
        {
            CopLevelCard card = Array.Find<CopLevelCard>(cards, x => x.WaveIndex == i);
            {
                // Below the last index a missing card is skipped. At i equal to the length the
                // check still runs, so the last level's flag is tested.
                if (card == null && i < data.Elements.Length)
                    continue;

                // Level 0 has no predecessor and counts as available.
                bool previousCondition = (i - 1 >= 0) ? PreviousLevelAvailability[i - 1] : true;
                if (!Findamark && !previousCondition && i > 0)
                {
                    CopLevelCard card2 = Array.Find<CopLevelCard>(cards, x => x.WaveIndex == i - 1);
                    StartCoroutine("SetToCenter", card2.gameObject);
                    Findamark = true;

                }
            }
        }

        if (!Findamark)
        {
            // When every level is finished, centers the last card in the array FindObjectsOfType
            // returned.
            CopLevelCard card = cards[cards.Length - 1];
            StartCoroutine("SetToCenter", card.gameObject);
            Findamark = true;
        }
    }

    IEnumerator SetToCenter(GameObject obj)
    {
        yield return new WaitForSeconds(0.01f);
        UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(obj);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(obj);
        // An enabled UICenterOnChild takes priority. Otherwise a clipped panel is sprung so that
        // the object sits at the panel's origin.
        if (center != null)
        {
            if (center.enabled)
                center.CenterOn(obj.transform);
        }
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            // Local offset
            UIScrollView ss = panel.GetComponent<UIScrollView>();
            // Negating the object's position in panel space gives the panel position that brings
            // the object to the center. Axes the scroll view cannot move keep the panel's current
            // position.
            Vector3 offset = -panel.cachedTransform.InverseTransformPoint(obj.transform.position);

            // If dragging is not possible along an axis, preserve it
            if (!ss.canMoveHorizontally) offset.x = panel.cachedTransform.localPosition.x;
            if (!ss.canMoveVertically) offset.y = panel.cachedTransform.localPosition.y;

            // Spring the panel to this calculated position
            SpringPanel.Begin(panel.cachedGameObject, offset, 6f);
        }
    }

    CareerSaveData GetDefaultData()
    {
        CareerSaveData result = new CareerSaveData();
        result.Elements = new CareerSaveDataElement[20];
        for (int i = 0; i < result.Elements.Length; i++)
        {
            result.Elements[i] = new CareerSaveDataElement();
        }
        return result;
    }

    void SetUIProperties()
    {
        // The totals read against 60 stars (20 levels × 3) and 20 levels.
        StarsLabel.text = Stars.ToString() + "/60";
        LevelLabel.text = PassedLevels.ToString() + "/20";

    }

}
