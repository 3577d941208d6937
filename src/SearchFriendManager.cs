/*
 * Fills the search-result grid with one FriendAddUnit per entry of a friend response. Each entry
 * fades in while shrinking from double size, and receives its 1-based position in the list.
 */
using UnityEngine;


public class SearchFriendManager : MonoBehaviour {

    public UIGrid Grid;
    public GameObject UIUnitPrefab;

    private AvatarDB avatarDB;

	// Use this for initialization
	void Start () {
        avatarDB = FindObjectOfType<AvatarDB>();
	}

    private void ClearList()
    {
        Transform target = Grid.transform;
        // Destroy takes effect at the end of the frame, so the children keep their indexes while
        // this loop runs.
        for (int i = target.childCount - 1; i >=0 ; --i)
            Destroy(target.GetChild(i).gameObject);
    }

    public void UpdateData(FriendMenu.FriendResponse<FriendMenu.FriendUnit> data)
    {
        if (Grid == null) return;

        ClearList();

        // UpdateData can arrive before Start has run; calling Start here finds the AvatarDB first.
        if (avatarDB == null)
            Start();

        for (var i = 0; i < data.data.Length; i++)
        {
            var obj = Instantiate(UIUnitPrefab);
            obj.transform.SetParent(Grid.transform); 
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            TweenScale Tw = obj.AddComponent<TweenScale>();
            Tw.from = Vector3.one * 2.0f;
            Tw.to = Vector3.one;
            Tw.delay = 0.1f;
            Tw.duration = 0.6f;
            TweenAlpha TwA = obj.AddComponent<TweenAlpha>();
            TwA.from = 0.0f;
            TwA.to = 1.0f;
            TwA.delay = 0.0f;
            TwA.duration = 0.7f;
            obj.GetComponent<FriendAddUnit>().Init(data.data[i], avatarDB, i + 1);
        }
        Grid.animateSmoothly = true;
        Grid.repositionNow = true;
    }

}
