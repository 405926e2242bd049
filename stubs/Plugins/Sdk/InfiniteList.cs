// Stand-in for the NGUI "infinite list" add-on (InfiniteListPopulator and InfiniteItemBehavior), with
// the members MessengerUI, MessangerListKakao, QuestDetailUI and InfinityItemBase call. The add-on keeps a
// few pooled rows and recycles them while scrolling; this stand-in makes one row per data index: a copy
// of the row prefab (Resources path) under the row parent, stacked downwards cellHeight apart, each with
// an InfiniteItemBehavior whose itemDataIndex is its data index (the game's rows read it in Start).
using UnityEngine;

public class InfiniteListPopulator : MonoBehaviour
{
    /// <summary>Rows kept beyond the visible ones (the add-on's pool margin; kept, not needed here).</summary>
    public int PextraBuffer;

    /// <summary>Resources path of the row prefab (StartDemo sets it; a view may set it too).</summary>
    public string itemPrefab;

    /// <summary>How many data rows the list shows (StartDemo sets it; a view may set it too).</summary>
    public int itemCount;

    /// <summary>Where the rows go; when unset, the child "ListPanel" or "Table" if there is one, else this object.</summary>
    public Transform table;

    /// <summary>Distance between rows.</summary>
    public float cellHeight = 100f;

    private int m_StartIndex;

    /// <summary>Fills the list with numberOfItems rows made from the prefab at that Resources path.</summary>
    public void StartDemo(int numberOfItems, string prefabPath)
    {
        itemCount = numberOfItems;
        itemPrefab = prefabPath;
        m_StartIndex = 0;
        Populate();
    }

    /// <summary>The data index of the row at the top; RefreshTableView scrolls to it.</summary>
    public void SetStartIndex(int index) { m_StartIndex = Mathf.Max(0, index); }

    /// <summary>Makes the rows again from the current count, prefab and start index.</summary>
    public void RefreshTableView() { Populate(); }

    private Transform RowParent()
    {
        if (table != null) return table;
        return transform.FindChild("ListPanel") ?? transform.FindChild("Table") ?? transform;
    }

    private void Populate()
    {
        var parent = RowParent();
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            var child = parent.GetChild(i);
            if (child.GetComponent<InfiniteItemBehavior>() != null)
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
        }
        if (string.IsNullOrEmpty(itemPrefab) || itemCount <= 0) return;
        var prefab = Resources.Load(itemPrefab) as GameObject;
        if (prefab == null) { Debug.LogWarning("[InfiniteList] no row prefab '" + itemPrefab + "'"); return; }
        for (int i = 0; i < itemCount; i++)
        {
            var row = (GameObject)Instantiate(prefab);
            row.name = "Item " + i;
            var item = row.GetComponent<InfiniteItemBehavior>() ?? row.AddComponent<InfiniteItemBehavior>();
            item.itemDataIndex = i;
            row.transform.parent = parent;
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = new Vector3(0f, -(i - m_StartIndex) * cellHeight, 0f);
        }
    }
}

/// <summary>Marks a list row with the data index it shows.</summary>
public class InfiniteItemBehavior : MonoBehaviour
{
    public int itemDataIndex;
}
