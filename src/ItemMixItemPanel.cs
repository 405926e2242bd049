/*
 * Component that holds only a private ItemMixInventory field.
 */
using UnityEngine;

public class ItemMixItemPanel : MonoBehaviour {
private ItemMixInventory mItemMixInventory;
}
