/*
 * Builds a vertically scrolling item list from a hidden template row. Init finds the template and
 * an empty-list label, and Make or Sort rebuild the rows through MakeSlot. MakeSlot first clears
 * every earlier row with ResetPanel, then clones the template once per item, stacking rows 70
 * units apart and tagging each with its list position. Selecting a row moves a single highlight
 * image onto it before the base selection runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseDragInventory : BaseInventory
{
    protected Transform mItemPanel = null;
    protected GameObject mPrefab = null;

    protected GameObject mSelectObject;

    protected Transform mLabel;

    protected override void Init()
    {
        // The template row must be a child named Item under ItemPanel; without it mPrefab stays
        // null and ResetPanel does nothing.
        mItemPanel = transform.FindChild("ItemPanel");
        if (mItemPanel != null)
        {
            Transform item = mItemPanel.FindChild("Item");
            if (item != null)
            {
                mPrefab = item.gameObject;
            }
        }

        if (mPrefab != null)
        {
            // The template stays hidden so only its clones appear as rows.
            mPrefab.SetActive(false);
        }

        mLabel = transform.FindChild("Label");
        mLock = false;
        mCurPage = 1;
    }

    // Method-Override BaseInventory
    public override void Reset()
    {
        base.Reset();
    }

    public override void Sort(string key)
    {
        // Rows are rebuilt before the base sort runs.
        MakeSlot(key);
        base.Sort(key);
    }

    protected override int SelectedItem(GameObject inventorySlot)
    {
        // Only one highlight is active at a time: the previously highlighted image is turned off
        // before the new one is turned on and remembered.
        Transform selectImangeObj = inventorySlot.transform.FindChild("BGPanel/SelectImage");
        if (selectImangeObj != null)
        {
            if (mSelectObject != null)
            {
                mSelectObject.SetActive(false);
            }
            selectImangeObj.gameObject.SetActive(true);
            mSelectObject = selectImangeObj.gameObject;
        }
        
        return base.SelectedItem(inventorySlot);
    }

    protected virtual void ResetPanel()
    {
        // 탭 변경시에 초기화
        if(mItemPanel != null && mPrefab != null)
        {
            // Children are collected first and destroyed afterwards, because destroying inside the
            // loop would shift the child indices being walked. DestroyImmediate removes them at
            // once, so rows made right after are not mixed with old ones.
            List<GameObject> removeList = new List<GameObject>();
            for(int i = 0; i < mItemPanel.childCount; ++i)
            {
                Transform childObj = mItemPanel.GetChild(i);
                if(childObj.gameObject != mPrefab)
                {
                    removeList.Add(childObj.gameObject);
                }
            }
            for(int i = 0; i < removeList.Count; ++i)
            {
                GameObject.DestroyImmediate(removeList[i]);
            }
            removeList.Clear();
        }
    }

    protected virtual void MakeSlot(string sortKey)
    {
        // 탭 변경시에 초기화하고 리스트에 아이템 리스트 만큼 생성
        ResetPanel();

        List<InventoryItem> itemList = GetItemList(sortKey);

        tj.Clear();

        for (int i = 0; i < itemList.Count; ++i)
        {
            GameObject item = (GameObject)Instantiate(mPrefab);
            item.transform.parent = mItemPanel;
            // Each row sits i*70 below the template; with the template at y=0, the third row (i=2)
            // lands at y=-140.
            item.transform.localPosition = new Vector3(mPrefab.transform.localPosition.x, mPrefab.transform.localPosition.y - i * 70, mPrefab.transform.localPosition.z);
            item.transform.localScale = mPrefab.transform.localScale;
            item.name = "Item";
            item.SetActive(true);

            UIEventListenerSM.Get(item).onPress = OnPress;
            // Count records the row's position in itemList.
            UIEventListenerSM.Get(item).Count = i;

            tj.Add(item);
        }

        UIScrollView scroll = mItemPanel.GetComponent<UIScrollView>();
        if(scroll != null)
        {
            // Scrolls back to the start after the row set changes.
            scroll.ResetPosition();
        }
    }

    public override void Make(string sortKey)
    {
        if(mLabel != null)
        {
            // The label is visible only when the item dictionary is empty.
            if (mItemList.Count == 0)
                mLabel.gameObject.SetActive(true);
            else
                mLabel.gameObject.SetActive(false);
        }
        
        MakeSlot(sortKey);
    }
}
