using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fills a list (a grid's transform) with cards made from a prefab, a few each frame, handing each
/// card its data through DataCard&lt;T&gt;.SetData.
/// </summary>
public class DataTable : MonoBehaviour
{
    private static DataTable m_Instance;

    public static DataTable Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("DataTable").AddComponent<DataTable>();
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// OnSpawn runs for each card right after its data is set; onComplete once the last card is
    /// made. A parent destroyed meanwhile (its screen closed) ends the job.
    /// </summary>
    public void ArrangeDataCards<T>(T[] datas, GameObject prefab, Transform parent, int countPerFrame, Action<GameObject> OnSpawn = null, Action onComplete = null)
    {
        StartCoroutine(Arranging(datas, prefab, parent, Mathf.Max(1, countPerFrame), OnSpawn, onComplete));
    }

    private IEnumerator Arranging<T>(T[] datas, GameObject prefab, Transform parent, int countPerFrame, Action<GameObject> OnSpawn, Action onComplete)
    {
        for (int i = 0; i < datas.Length; i++)
        {
            if (parent == null)
                yield break;
            GameObject card = Instantiate(prefab);
            card.transform.SetParent(parent);
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            card.GetComponent<DataCard<T>>().SetData(datas[i]);
            if (OnSpawn != null)
                OnSpawn(card);
            if ((i + 1) % countPerFrame == 0 && i + 1 < datas.Length)
                yield return null;
        }
        if (parent != null && onComplete != null)
            onComplete();
    }
}
