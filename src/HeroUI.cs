/*
 * Shows the active character's equipped items, a rotatable model preview and two item tabs:
 * equipment and consumables. Open and every list or status answer call RequstItemList, which asks
 * the server for one missing piece at a time: item lists 1, 2, 3, then character status. Once all
 * four are cached it returns true and Reset rebuilds the whole view. Picking an item opens one or
 * two ItemDetailUI popups, and their button labels route to equip, unequip, enhance, work or sell
 * requests. Equip answers update the cached lists 1 and 2 locally according to mRequestAction, and
 * a grade sale removes items one server round trip at a time through WaitGradeTrade. Tutorial
 * steps 2 and 5 take shortcuts in several of these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Net;
using UnityEngine;

/// <summary>
/// Popup lifecycle comes from GamePopupUI. Init runs once; then come Open and Close, Loop, OnClick
/// and OnDrag from listeners, and OnRecivePacket and OnErrorPacket for server answers. Most methods
/// read shared state from NetDataManager.Instance and gamemanager.Instance rather than from their
/// own fields.
/// </summary>
internal class HeroUI : GamePopupUI
{
	/// <summary>
	/// The same item-move answer id completes both equip and unequip requests, so OnRecivePacket
	/// switches on this to know which local update to apply.
	/// </summary>
	private enum Action
	{
		Equip,
		UnEquip,
	}

	/// <summary>
	/// The ET_INVEN and ET_WAREHOUSE values double as indexes into the two-element mInventory and
	/// mButton arrays. ET_WAREHOUSE selects the consumable inventory, so these values must stay 0
	/// and 1.
	/// </summary>
	public enum E_TOGGLE
	{
		ET_INVEN,
		ET_WAREHOUSE,
		ET_MAX,
	}

	/// <summary>
	/// Defaults to ET_INVEN, so the first Reset shows the equipment tab. OnSelectedItem and the
	/// remove answer branch on it.
	/// </summary>
	private E_TOGGLE mToggle;

	/// <summary>
	/// The inventory currently shown. ShowIvenDetailUI and Submit_GradeTrade cast it to
	/// ItemInventory, so they assume the equipment tab is active.
	/// </summary>
	private BaseInventory mcurrentInventory;

	/// <summary>
	/// Slot 0 holds an ItemInventory added to Itembox2, and slot 1 holds a ConsumableItemInventory
	/// added to Itembox3. A slot stays null when its child object is absent.
	/// </summary>
	private BaseInventory[] mInventory = new BaseInventory[2];

	/// <summary>
	/// Itembox1/Model. Its UITexture is the render target handed to mUIModel, and horizontal drags
	/// on it rotate the model.
	/// </summary>
	private GameObject mRotateParentOBJ;

	/// <summary>
	/// The View1 and View2 tab buttons. Each one's CheckImage child marks the active tab.
	/// </summary>
	private GameObject[] mButton = new GameObject[2];

	/// <summary>
	/// Equipment slot objects collected by BtnSet. EQItemReset uses the list index as the slot
	/// number, which matches each slot's listener Count only while the Equip children are numbered
	/// from 0 without gaps.
	/// </summary>
	private List<GameObject> mEquipItemObjList = new List<GameObject>();

	/// <summary>
	/// Created lazily by CreatePlayerObject. It is deleted on Close and on every hero switch, so
	/// the next Reset builds a fresh one for the new character.
	/// </summary>
	private UIModel mUIModel;

	/// <summary>
	/// Stack size chosen in the sale popup. SuccessInventoryItemRemove subtracts it from the
	/// consumable entry, and the remove answer then zeroes it.
	/// </summary>
	private short mSaleCount;

	/// <summary>
	/// Hero-switch cooldown. A switch sets it to 1 and Loop subtracts Time.deltaTime, so another
	/// switch is accepted once it reaches 0 or below. For example, at 60 frames per second that
	/// takes about 60 Loop calls.
	/// </summary>
	private float ChangeHeroDelayTime;

	/// <summary>
	/// Set just before an equip or unequip request, and read when the item-move answer arrives.
	/// </summary>
	private Action mRequestAction;

	/// <summary>
	/// Target of equip, sell and grade-sale actions. During a grade sale, SendGradeTrade overwrites
	/// it with each item it removes, so the remove answer matches the right id.
	/// </summary>
	private InventoryItem mSelectItem;

	private InventoryItem mTempSelectItem;

	/// <summary>
	/// Equipped item shown in the left popup. RequestItemUnEQ acts on it, and RecvItemUnEquip reads
	/// its EqPos.
	/// </summary>
	private InventoryItem mSelectEQItem;

	/// <summary>
	/// Right-hand popup for the inventory item. It is nulled together with mEQItemUI when either
	/// popup closes.
	/// </summary>
	private ItemDetailUI mSelectItemUI;

	/// <summary>
	/// Left-hand popup for the equipped item.
	/// </summary>
	private ItemDetailUI mEQItemUI;

	/// <summary>
	/// True while a batch grade sale runs. It makes the remove answer start WaitGradeTrade instead
	/// of refreshing the inventory right away.
	/// </summary>
	private bool bGradeTrade = false;

	/// <summary>
	/// Grade and part of the first item in a grade sale, captured in Submit_GradeTrade and passed
	/// to SendGradeTrade.
	/// </summary>
	private byte gt_grade = 0;

	private int gt_partstype = 0;

	/// <summary>
	/// Name of the item most recently sent for removal, shown in the progress popup.
	/// </summary>
	private string gt_name = string.Empty;

	/// <summary>
	/// Progress popup for the grade sale. WaitGradeTrade opens it on the first step, updates its
	/// text afterwards, and closes it when the batch ends.
	/// </summary>
	private UIContainer m_DelayPopup = null;

	/// <summary>
	/// Ids still to be removed in the grade sale. SendGradeTrade takes one entry out per removal it
	/// sends.
	/// </summary>
	private List<long> gt_idList = new List<long>();

	/// <summary>
	/// Size of the whole batch: the remaining ids plus the first item sent by Submit_GradeTrade. It
	/// is the denominator of the progress text.
	/// </summary>
	private int gt_listTotalCount = 0;

	/// <summary>
	/// Keeps the tutorial follow-up in RecvItemEquip to one run per instance, including the nested
	/// run that its own RequestItemEq triggers.
	/// </summary>
	private bool bTutorialEvent = false;

	public override bool IsFullUI()
	{
		return true;
	}

	/// <summary>
	/// Fills the static labels with localized text. Only the title label is checked for existence;
	/// the other paths are looked up without a null check.
	/// </summary>
	public override void OnTranslation()
	{
		if (base.transform.FindChild("Title/Label") != null)
		{
			base.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101093);
		}
		base.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
		base.transform.FindChild("Asset/View/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100867);
		base.transform.FindChild("Asset/View/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(201112);
		base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo/Label").GetComponent<UILabel>().text = BiLocalization.Get(100737);
		base.transform.FindChild("Itembox1/Model_Status/Btn_Detailinfo/Label").GetComponent<UILabel>().text = BiLocalization.Get(100794);
		base.transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
	}

	/// <summary>
	/// The order matters: the inventories must exist before BtnSet and Reset use them, and
	/// mRotateParentOBJ must be set before BtnSet attaches the drag listener to it.
	/// </summary>
	public override void Init()
	{
		ChangeHeroDelayTime = 0f;
		InitInventory();
		mRotateParentOBJ = base.transform.FindChild("Itembox1/Model").gameObject;
		BtnSet();
		base.Init();
	}

	/// <summary>
	/// Adds the inventory components at runtime. The equipment inventory gets the character's job
	/// and level as filters. Both inventories report clicks to OnSelectedItem, which uses mToggle
	/// to tell them apart.
	/// </summary>
	private void InitInventory()
	{
		Transform inventoryBox = base.transform.FindChild("Itembox2");
		if (inventoryBox != null)
		{
			mInventory[0] = inventoryBox.gameObject.AddComponent<ItemInventory>();
			((ItemInventory)mInventory[0]).AddItemType(E_INVEN_REG_TYPE.Inven);
			((ItemInventory)mInventory[0]).job = NetDataManager.Instance.playCharacter.Job;
			((ItemInventory)mInventory[0]).cullingLV = NetDataManager.Instance.playCharacter.LV;
			((ItemInventory)mInventory[0]).onSelectedItem += OnSelectedItem;
			// The equipment tab starts as the current one; SetActionInventory replaces this on
			// every Reset.
			mcurrentInventory = mInventory[0];
		}
		Transform consumableBox = base.transform.FindChild("Itembox3");
		if (consumableBox != null)
		{
			// The consumable inventory gets no job or level filter.
			mInventory[1] = consumableBox.gameObject.AddComponent<ConsumableItemInventory>();
			((ConsumableItemInventory)mInventory[1]).onSelectedItem += OnSelectedItem;
		}
	}

	/// <summary>
	/// A reopened popup must not continue an old batch sale, so the coroutine is stopped and the
	/// flag cleared first. In tutorial step 2 the view is rebuilt from cached data without any
	/// request. Otherwise Reset runs only if everything is already cached; if not, the answers to
	/// the requests RequstItemList sends trigger it later.
	/// </summary>
	public override void Open()
	{
		// Stopping by string name works because WaitGradeTrade is started by name in
		// OnRecivePacket.
		StopCoroutine("WaitGradeTrade");
		bGradeTrade = false;
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2)
		{
			Reset();
		}
		else if (RequstItemList())
		{
			Reset();
		}
		base.Open();
	}

	/// <summary>
	/// Closing during tutorial step 2 also completes that tutorial state. The model is deleted so
	/// the next Open creates a new one.
	/// </summary>
	public override void Close()
	{
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}
		UIModel.Delete(mUIModel);
		mUIModel = null;
		base.Close();
	}

	/// <summary>
	/// itemIndex is the slot number stored in the Equip listener's Count. The method takes the
	/// first equipped item whose partstype equals that slot. For jobs other than Guardian, any
	/// weapon matches slot 6 or 7, because EQItemReset draws one weapon into both slots. Nothing
	/// opens if no item matches.
	/// </summary>
	private void OnClickEQItem(int itemIndex)
	{
		List<InventoryItem> items = NetDataManager.Instance.item[2].items;
		InventoryItem inventoryItem = null;
		for (int i = 0; i < items.Count; i++)
		{
			Item item = gamemanager.Instance.itemlist[items[i].code];
			if (NetDataManager.Instance.playCharacter.Job != ClassType.Guardian)
			{
				if (item.partstype == Item.Parts.RIGHTHANDWEAPON || item.partstype == Item.Parts.LEFTHANDWEAPON)
				{
					if (itemIndex == 7 || itemIndex == 6)
					{
						inventoryItem = items[i];
						break;
					}
				}
				if (itemIndex == (int)item.partstype)
				{
					inventoryItem = items[i];
					break;
				}
			}
			else if (itemIndex == (int)item.partstype)
			{
				inventoryItem = items[i];
				break;
			}
		}
		if (inventoryItem != null)
		{
			ShowEqDetailUI(inventoryItem);
		}
	}

	/// <summary>
	/// Closes whichever detail popups are open and forgets both, so the next selection starts from
	/// a clean state.
	/// </summary>
	private void CloseDetailUI()
	{
		if (mSelectItemUI != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(mSelectItemUI);
		}
		if (mEQItemUI != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(mEQItemUI);
		}
		mEQItemUI = null;
		mSelectItemUI = null;
	}

	/// <summary>
	/// Opens the left popup for an equipped item. The unequip button (key 100501) is always
	/// present. The key 100374 button is added unless the part is RING or NECK, and the key 100384
	/// button only when a socket value isn't -2. All three route to onItemDetailEQWindow.
	/// </summary>
	private void ShowEqDetailUI(InventoryItem invenitem)
	{
		Transform popupLeft = base.transform.FindChild("PopupPanel/Left");
		mSelectEQItem = invenitem;
		mEQItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", popupLeft.position) as ItemDetailUI;
		if (mEQItemUI != null)
		{
			BiUtil.LayerChange(mEQItemUI.transform, "UIPopupPopup");
			mEQItemUI.mIsEquip = true;
			mEQItemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			// Only when all three sockets equal -2 is the key 100384 button left out.
			if (invenitem.Socket1 == -2 && invenitem.Socket2 == -2 && invenitem.Socket3 == -2)
			{
				Item value = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value);
				if (value != null)
				{
					// Non-short-circuit & evaluates both comparisons, but the result equals &&.
					if ((value.partstype != Item.Parts.RING) & (value.partstype != Item.Parts.NECK))
					{
						mEQItemUI.InitItem(invenitem, new ItemDetailUI.ButtonInfo[2]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailEQWindow)
						});
					}
					else
					{
						mEQItemUI.InitItem(invenitem, new ItemDetailUI.ButtonInfo[1]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow)
						});
					}
				}
			}
			else
			{
				Item value2 = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value2);
				if (value2 != null)
				{
					if ((value2.partstype != Item.Parts.RING) & (value2.partstype != Item.Parts.NECK))
					{
						mEQItemUI.InitItem(invenitem, new ItemDetailUI.ButtonInfo[3]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailEQWindow)
						});
					}
					else
					{
						mEQItemUI.InitItem(invenitem, new ItemDetailUI.ButtonInfo[2]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailEQWindow)
						});
					}
				}
			}
			mEQItemUI.onClose += OnCloseEqItemDetailUI;
		}
		// If an inventory popup is already open, it is turned into a comparison against the
		// equipped item just shown.
		if (mSelectItemUI != null)
		{
			BiUtil.LayerChange(mSelectItemUI.transform, "UIPopupPopup");
			mSelectItemUI.mIsCompare = true;
			mSelectItemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			mSelectItemUI.mCompareInvenItem = invenitem;
		}
	}

	/// <summary>
	/// Opens the right-hand popup for an inventory item when nothing of the same part is equipped.
	/// In tutorial step 2 (buttonsLocked) every button except the first is disabled. The button set follows
	/// the same socket and part rules as the equipped-item popup.
	/// </summary>
	private void ShowIvenDetailUI(InventoryItem invenitem)
	{
		// Cast to ItemInventory: OnSelectedItem calls this only on the equipment tab. The button
		// order is equip (100684), then 100374 unless the part is RING or NECK, then 100384 when
		// any socket isn't -2, then sell (100240). All of them route to onItemDetailInInventory.
		Transform popupRight = base.transform.FindChild("PopupPanel/Right");
		mSelectItem = invenitem;
		mSelectItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", popupRight.position) as ItemDetailUI;
		// Set before the null check below, so it expects OpenPopupPopup to return an ItemDetailUI
		// here.
		mSelectItemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
		if (mEQItemUI != null)
		{
			BiUtil.LayerChange(mEQItemUI.transform, "UIPopupPopup");
		}
		if (mSelectItemUI != null)
		{
			BiUtil.LayerChange(mSelectItemUI.transform, "UIPopupPopup");
		}
		bool buttonsLocked = TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2;
		if (invenitem.Socket1 == -2 && invenitem.Socket2 == -2 && invenitem.Socket3 == -2)
		{
			Item value = null;
			gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value);
			if (value != null)
			{
				if ((value.partstype != Item.Parts.RING) & (value.partstype != Item.Parts.NECK))
				{
					mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[3]
					{
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailInInventory, !buttonsLocked),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory, !buttonsLocked)
					});
				}
				else
				{
					mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[2]
					{
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory, !buttonsLocked)
					});
				}
			}
		}
		else
		{
			Item value2 = null;
			gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value2);
			if (value2 != null)
			{
				if ((value2.partstype != Item.Parts.RING) & (value2.partstype != Item.Parts.NECK))
				{
					mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[4]
					{
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailInInventory, !buttonsLocked),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailInInventory, !buttonsLocked),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory, !buttonsLocked)
					});
				}
				else
				{
					mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[3]
					{
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailInInventory, !buttonsLocked),
						new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory, !buttonsLocked)
					});
				}
			}
		}
		// Closing this popup also closes the left one through OnCloseInvenItemDetailUI.
		mSelectItemUI.onClose += OnCloseInvenItemDetailUI;
	}

	/// <summary>
	/// Opens the equipped item on the left and the inventory item on the right, with the right one
	/// comparing against eqitem. Unlike the single-popup overload, no button is ever disabled here.
	/// </summary>
	private void ShowIvenDetailUI(InventoryItem invenitem, InventoryItem eqitem)
	{
		Transform popupLeft = base.transform.FindChild("PopupPanel/Left");
		Transform popupRight = base.transform.FindChild("PopupPanel/Right");
		mSelectEQItem = eqitem;
		mSelectItem = invenitem;
		mEQItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", popupLeft.position) as ItemDetailUI;
		mSelectItemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", popupRight.position) as ItemDetailUI;
		if (mEQItemUI != null)
		{
			mEQItemUI.mIsEquip = true;
			mEQItemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			BiUtil.LayerChange(mEQItemUI.transform, "UIPopupPopup");
			// The button set follows eqitem's sockets. The RING/NECK check below reads invenitem's
			// data, which has the same partstype as eqitem because OnSelectedItem paired them by
			// partstype.
			if (eqitem.Socket1 == -2 && eqitem.Socket2 == -2 && eqitem.Socket3 == -2)
			{
				Item value = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value);
				if (value != null)
				{
					if ((value.partstype != Item.Parts.RING) & (value.partstype != Item.Parts.NECK))
					{
						mEQItemUI.InitItem(eqitem, new ItemDetailUI.ButtonInfo[2]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailEQWindow)
						});
					}
					else
					{
						mEQItemUI.InitItem(eqitem, new ItemDetailUI.ButtonInfo[1]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow)
						});
					}
				}
			}
			else
			{
				Item value2 = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value2);
				if (value2 != null)
				{
					if ((value2.partstype != Item.Parts.RING) & (value2.partstype != Item.Parts.NECK))
					{
						mEQItemUI.InitItem(eqitem, new ItemDetailUI.ButtonInfo[3]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailEQWindow)
						});
					}
					else
					{
						mEQItemUI.InitItem(eqitem, new ItemDetailUI.ButtonInfo[2]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100501), onItemDetailEQWindow),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailEQWindow)
						});
					}
				}
			}
			mEQItemUI.onClose += OnCloseEqItemDetailUI;
		}
		if (mSelectItemUI != null)
		{
			mSelectItemUI.mIsCompare = true;
			mSelectItemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			// The right popup compares the selected item against the equipped one.
			mSelectItemUI.mCompareInvenItem = eqitem;
			BiUtil.LayerChange(mSelectItemUI.transform, "UIPopupPopup");
			if (invenitem.Socket1 == -2 && invenitem.Socket2 == -2 && invenitem.Socket3 == -2)
			{
				Item value3 = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value3);
				if (value3 != null)
				{
					if ((value3.partstype != Item.Parts.RING) & (value3.partstype != Item.Parts.NECK))
					{
						mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[3]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory)
						});
					}
					else
					{
						mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[2]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory)
						});
					}
				}
			}
			else
			{
				Item value4 = null;
				gamemanager.Instance.itemlist.TryGetValue(invenitem.code, out value4);
				if (value4 != null)
				{
					if ((value4.partstype != Item.Parts.RING) & (value4.partstype != Item.Parts.NECK))
					{
						mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[4]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100374), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory)
						});
					}
					else
					{
						mSelectItemUI.InitItem(((ItemInventory)mcurrentInventory).currentInvenItem.ToArray(), invenitem, new ItemDetailUI.ButtonInfo[3]
						{
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100684), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100384), onItemDetailInInventory),
							new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInInventory)
						});
					}
				}
			}
			mSelectItemUI.onClose += OnCloseInvenItemDetailUI;
		}
	}

	/// <summary>
	/// Consumable detail. The popup isn't stored in a field, so CloseDetailUI never closes it.
	/// Items of type Pot get a second button (key 201326) that opens LevelTraining; all items get
	/// sell (100240), which leads to TradeSale.
	/// </summary>
	private void SelectConsumableItem(InventoryItem item)
	{
		mSelectItem = item;
		Transform popupRight = base.transform.FindChild("PopupPanel/Right");
		ItemDetailUI itemDetailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI", popupRight.position) as ItemDetailUI;
		// A missing code would fail at this lookup before the null check is reached.
		Item itemData = gamemanager.Instance.itemlist[item.code];
		if (itemData != null && itemData.type == Item.ItemType.Pot)
		{
			itemDetailUI.InitItem(item, new ItemDetailUI.ButtonInfo[2]
			{
				new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInConsumable),
				new ItemDetailUI.ButtonInfo(BiLocalization.Get(201326), onItemDetailInConsumable)
			});
		}
		else
		{
			itemDetailUI.InitItem(item, new ItemDetailUI.ButtonInfo[1]
			{
				new ItemDetailUI.ButtonInfo(BiLocalization.Get(100240), onItemDetailInConsumable)
			});
		}
	}

	/// <summary>
	/// Closing either popup closes its partner. Both fields are cleared before the partner closes,
	/// so if that close reaches the partner's own handler, it finds both null and closes nothing
	/// further.
	/// </summary>
	private void OnCloseInvenItemDetailUI()
	{
		UIContainer otherPopup = mEQItemUI;
		mSelectItemUI = null;
		mEQItemUI = null;
		if (otherPopup != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(otherPopup);
		}
	}

	/// <summary>
	/// Mirror of OnCloseInvenItemDetailUI for the left popup.
	/// </summary>
	private void OnCloseEqItemDetailUI()
	{
		UIContainer otherPopup = mSelectItemUI;
		mSelectItemUI = null;
		mEQItemUI = null;
		if (otherPopup != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(otherPopup);
		}
	}

	/// <summary>
	/// Closes the item popups before opening the character info popup over this UI.
	/// </summary>
	private void ShowDetailInfo()
	{
		CloseDetailUI();
		BiSingleton<UIMgr>.Instance.OpenPopupPopup("CharacterInfoUI");
	}

	/// <summary>
	/// In tutorial step 5, the local job's active-skill code and level entries are replaced with
	/// four slots. Only the first code is set, the other three codes are zero, and all four levels
	/// are zero. The tutorial state is then completed. The skill info popup opens in every case.
	/// </summary>
	private void ShowSkillInfo()
	{
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 5)
		{
			// Removing before adding keeps a single entry per job. For a job outside the four
			// branches below, the entries are only removed.
			NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
			NetDataManager.Instance.myActiveSkillLevel.Remove(gamemanager.Instance.localplayer.player);
			List<int> skillCodes = new List<int>();
			List<int> skillLevels = new List<int>();
			if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
			{
				skillCodes.Add(11011);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, skillCodes);
				NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, skillLevels);
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
			{
				skillCodes.Add(12011);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, skillCodes);
				NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, skillLevels);
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
			{
				skillCodes.Add(13021);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, skillCodes);
				NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, skillLevels);
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
			{
				skillCodes.Add(14011);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillCodes.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				skillLevels.Add(0);
				NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, skillCodes);
				NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, skillLevels);
			}
			TutorialManager.Instance.SendFINISHED_thisState();
		}
		CloseDetailUI();
		BiSingleton<UIMgr>.Instance.OpenPopupPopup("SkillInfoUI");
	}

	/// <summary>
	/// Marks the chosen tab button, shows only the chosen inventory, makes it current and refreshes
	/// it. Both loops index the two-element arrays directly, so both entries must be non-null.
	/// </summary>
	private void SetActionInventory(E_TOGGLE eType)
	{
		for (int i = 0; i < 2; i++)
		{
			if (i == (int)eType)
			{
				GameObject checkImage = mButton[i].transform.FindChild("CheckImage").gameObject;
				checkImage.SetActive(true);
			}
			else
			{
				GameObject checkImage = mButton[i].transform.FindChild("CheckImage").gameObject;
				checkImage.SetActive(false);
			}
		}
		for (int j = 0; j < 2; j++)
		{
			if (j == (int)eType)
			{
				mInventory[j].gameObject.SetActive(true);
			}
			else
			{
				mInventory[j].gameObject.SetActive(false);
			}
		}
		mcurrentInventory = mInventory[(int)eType];
		mInventory[(int)eType].Reset();
		mToggle = eType;
	}

	/// <summary>
	/// Switches to the previous character in characterList, wrapping from the first to the last.
	/// The 1-second cooldown blocks repeats. Example with 3 characters and the current one at index
	/// 0: 0 becomes -1, which wraps to 2. If curJob matches no entry, the index starts at 0 and
	/// also wraps to the last one.
	/// </summary>
	private void ChangePrevJob(int curJob)
	{
		if (!(ChangeHeroDelayTime > 0f))
		{
			ChangeHeroDelayTime = 1f;
			int characterIndex = 0;
			for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
			{
				if (NetDataManager.Instance.characterList[i].Job == curJob)
				{
					characterIndex = i;
					break;
				}
			}
			characterIndex--;
			if (characterIndex < 0)
			{
				characterIndex = NetDataManager.Instance.characterList.Count - 1;
			}
			gamemanager.Instance.bHeroChange = true;
			// playCharacter is replaced before the select request so that the packet and every
			// later read use the new character.
			NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[characterIndex];
			PacketCharacterSelectReq packetCharacterSelectReq = new PacketCharacterSelectReq();
			packetCharacterSelectReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packetCharacterSelectReq);
			// In the village, the player position is saved before the swap; in the lobby,
			// ChangeCharacter gets true instead.
			if (gamemanager.Instance.IsVillage())
			{
				gamemanager.Instance.SavePlayerPos();
				gamemanager.Instance.ChangeCharacter(characterIndex, false);
			}
			else if (gamemanager.Instance.IsLobby())
			{
				gamemanager.Instance.ChangeCharacter(characterIndex, true);
			}
			gamemanager.Instance.bLobbyInit = true;
			// The old model shows the previous job's dummy, so it is dropped; Reset creates a new
			// one once the data is available.
			UIModel.Delete(mUIModel);
			mUIModel = null;
			if (RequstItemList())
			{
				Reset();
			}
		}
	}

	/// <summary>
	/// Same as ChangePrevJob but forward, wrapping past the end to 0. Example with 3 characters:
	/// index 2 becomes 3, which wraps to 0. An unmatched curJob starts at 0 and moves to 1.
	/// </summary>
	private void ChangeNextJob(int curJob)
	{
		if (!(ChangeHeroDelayTime > 0f))
		{
			ChangeHeroDelayTime = 1f;
			int characterIndex = 0;
			for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
			{
				if (NetDataManager.Instance.characterList[i].Job == curJob)
				{
					characterIndex = i;
					break;
				}
			}
			characterIndex++;
			if (characterIndex > NetDataManager.Instance.characterList.Count - 1)
			{
				characterIndex = 0;
			}
			gamemanager.Instance.bHeroChange = true;
			NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[characterIndex];
			PacketCharacterSelectReq packetCharacterSelectReq = new PacketCharacterSelectReq();
			packetCharacterSelectReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packetCharacterSelectReq);
			if (gamemanager.Instance.IsVillage())
			{
				gamemanager.Instance.SavePlayerPos();
				gamemanager.Instance.ChangeCharacter(characterIndex, false);
			}
			else if (gamemanager.Instance.IsLobby())
			{
				gamemanager.Instance.ChangeCharacter(characterIndex, true);
			}
			gamemanager.Instance.bLobbyInit = true;
			UIModel.Delete(mUIModel);
			mUIModel = null;
			if (RequstItemList())
			{
				Reset();
			}
		}
	}

	/// <summary>
	/// Counts the hero-switch cooldown down. It keeps going negative, which the &lt;= 0 test in the
	/// switch methods still accepts.
	/// </summary>
	public override void Loop()
	{
		ChangeHeroDelayTime -= Time.deltaTime;
		base.Loop();
	}

	/// <summary>
	/// count is the listener's Count, which BtnSet sets only on Equip slots. The Gem and Gold
	/// buttons are wired to this method but match no case, so only base.OnClick handles them.
	/// </summary>
	public override void OnClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;
		switch (go.name)
		{
		case "Btn_Detailinfo":
			ShowDetailInfo();
			break;
		case "Btn_Skillinfo":
			ShowSkillInfo();
			break;
		case "Equip":
			OnClickEQItem(count);
			break;
		case "View1":
			SetActionInventory(E_TOGGLE.ET_INVEN);
			break;
		case "View2":
			SetActionInventory(E_TOGGLE.ET_WAREHOUSE);
			break;
		case "Btn_ChangeRight":
			ChangeNextJob((int)gamemanager.Instance.localplayer.player);
			break;
		case "Btn_ChangeLeft":
			ChangePrevJob((int)gamemanager.Instance.localplayer.player);
			break;
		}
		base.OnClick(go);
	}

	/// <summary>
	/// Ignores empty cells (null item or code 0). It finds the first equipped item with the same
	/// partstype as the clicked one. On the equipment tab that decides between the two-popup and
	/// one-popup views; on the other tab the consumable popup opens. In tutorial step 2, any
	/// selection completes the tutorial state.
	/// </summary>
	private void OnSelectedItem(InventoryItem invenItem)
	{
		if (invenItem == null || invenItem.code == 0)
		{
			return;
		}
		Item item = gamemanager.Instance.itemlist[invenItem.code];
		List<InventoryItem> items = NetDataManager.Instance.item[2].items;
		InventoryItem inventoryItem = null;
		for (int i = 0; i < items.Count; i++)
		{
			Item equippedData = gamemanager.Instance.itemlist[items[i].code];
			if (item.partstype == equippedData.partstype)
			{
				inventoryItem = items[i];
				break;
			}
		}
		if (mToggle == E_TOGGLE.ET_INVEN)
		{
			if (inventoryItem != null)
			{
				ShowIvenDetailUI(invenItem, inventoryItem);
			}
			else
			{
				ShowIvenDetailUI(invenItem);
			}
		}
		else
		{
			SelectConsumableItem(invenItem);
		}
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
		}
	}

	/// <summary>
	/// Builds the equip request. The slot is the part number for items of type Equi, and 0 for any
	/// other type.
	/// </summary>
	private void RequestItemEq()
	{
		PacketItemEQUIPReq packetItemEQUIPReq = new PacketItemEQUIPReq();
		Item value = gamemanager.Instance.itemlist[mSelectItem.code];
		byte slot = 0;
		int ownerjob = 0;
		Item.ItemType itemType = value.type;
		if (itemType == Item.ItemType.Equi)
		{
			slot = (byte)value.partstype;
			ownerjob = (int)value.ownerjob;
		}
		mRequestAction = Action.Equip;
		packetItemEQUIPReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		packetItemEQUIPReq.itemIDX = mSelectItem.id;
		packetItemEQUIPReq.ItemCode = mSelectItem.code;
		packetItemEQUIPReq.slotOnEquip = slot;
		// EqPos is stored on the item now because RecvItemEquip reads mSelectItem.EqPos to decide
		// which equipped item it replaces.
		mSelectItem.EqPos = slot;
		// In tutorial step 2 nothing is sent; the item-move answer is simulated here, so
		// RecvItemEquip runs before this method returns.
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2)
		{
			OnRecivePacket(PacketItemMoveAns.getid());
		}
		else
		{
			Networker.Instance.mIOCPClient.send(packetItemEQUIPReq);
		}
		CloseDetailUI();
	}

	/// <summary>
	/// Sends an unequip for mSelectEQItem's part slot and does nothing when no equipped item is
	/// selected. The answer is handled by RecvItemUnEquip.
	/// </summary>
	private void RequestItemUnEQ()
	{
		if (mSelectEQItem != null)
		{
			byte slot = 0;
			Item value = gamemanager.Instance.itemlist[mSelectEQItem.code];
			Item.ItemType itemType = value.type;
			if (itemType == Item.ItemType.Equi)
			{
				slot = (byte)value.partstype;
			}
			mRequestAction = Action.UnEquip;
			PacketItemEQUIPReq packetItemEQUIPReq = new PacketItemEQUIPReq();
			packetItemEQUIPReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetItemEQUIPReq.slotOnEquip = slot;
			Networker.Instance.mIOCPClient.send(packetItemEQUIPReq);
		}
	}

	/// <summary>
	/// Chooses the confirmation by grade. Grades 1 to 3 get a second button (key 201152) that can
	/// lead to the batch grade sale. Grade 0 gets a plain sale confirm. Any other grade uses a
	/// message with the price only. For example, grade 2 takes the first branch, and grade 4 takes
	/// the last.
	/// </summary>
	private void RequestSubmitTrade()
	{
		CloseDetailUI();
		Item value = gamemanager.Instance.itemlist[mSelectItem.code];
		if (value.grade > 0 && value.grade < 4)
		{
			string message = new StringBuilder().AppendFormat(BiLocalization.Get(100243), value.name, value.price).ToString();
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message, BiLocalization.Get(100240), BiLocalization.Get(201152), GradeSaleOkCancleButton);
		}
		else if (value.grade == 0)
		{
			string message = new StringBuilder().AppendFormat(BiLocalization.Get(100243), value.name, value.price).ToString();
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message, BiLocalization.Get(100240), BiLocalization.Get(100068), SubmitTradeOkCanclePopup);
		}
		else
		{
			string message = new StringBuilder().AppendFormat(BiLocalization.Get(100306), value.price).ToString();
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(message, BiLocalization.Get(100240), BiLocalization.Get(100068), SubmitTradeOkCanclePopup);
		}
	}

	/// <summary>
	/// Consumable sale: the SalePopupUI chooses a count and calls OnSaleDoing with it. Nothing
	/// happens without a selected item.
	/// </summary>
	private void TradeSale()
	{
		if (mSelectItem != null)
		{
			CloseDetailUI();
			SalePopupUI salePopupUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("SalePopupUI") as SalePopupUI;
			salePopupUI.ResetItem(mSelectItem);
			salePopupUI.onSaleDoing = OnSaleDoing;
		}
	}

	/// <summary>
	/// Sends the removal for mSelectItem with the chosen count. ItemPos follows the code's
	/// hundred-thousands digit: code 150000 gives 1, so ItemPos is 1; code 250000 gives 2, so
	/// ItemPos is 3. Codes below 100000 also give ItemPos 3.
	/// </summary>
	private void OnSaleDoing(short count)
	{
		PacketInventoryItemRemoveReq packetInventoryItemRemoveReq = new PacketInventoryItemRemoveReq();
		packetInventoryItemRemoveReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		packetInventoryItemRemoveReq.itemIDX = mSelectItem.id;
		if (mSelectItem.code / 100000 == 1)
		{
			packetInventoryItemRemoveReq.ItemPos = 1;
		}
		else
		{
			packetInventoryItemRemoveReq.ItemPos = 3;
		}
		packetInventoryItemRemoveReq.DeleteType = 1;
		packetInventoryItemRemoveReq.count = count;
		// Kept so SuccessInventoryItemRemove can shrink the stack by the same amount when the
		// answer arrives.
		mSaleCount = count;
		Networker.Instance.mIOCPClient.send(packetInventoryItemRemoveReq);
	}

	/// <summary>
	/// OK sells only the selected item, one unit from position 1, and turns the batch flag off. The
	/// Cancle button instead asks a second question, whose OK starts the batch sale in
	/// Submit_GradeTrade.
	/// </summary>
	private void GradeSaleOkCancleButton(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			bGradeTrade = false;
			PacketInventoryItemRemoveReq packetInventoryItemRemoveReq = new PacketInventoryItemRemoveReq();
			packetInventoryItemRemoveReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemRemoveReq.DeleteType = 1;
			packetInventoryItemRemoveReq.itemIDX = mSelectItem.id;
			packetInventoryItemRemoveReq.ItemPos = 1;
			packetInventoryItemRemoveReq.count = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemRemoveReq);
		}
		else if (button == OkPopupUI.Button.Cancle)
		{
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201153), Submit_GradeTrade);
		}
	}

	/// <summary>
	/// Starts a batch sale. It collects the ids of all other items in the current inventory whose
	/// grade is at or below the selected item's grade, regardless of part, and then sends the
	/// removal of the selected item first. Example: selected grade 2, with three other items of
	/// grades 0, 1 and 2 and one of grade 3, gives 3 ids and a total of 4.
	/// </summary>
	private void Submit_GradeTrade(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			Item value = gamemanager.Instance.itemlist[mSelectItem.code];
			bGradeTrade = true;
			gt_grade = (byte)value.grade;
			gt_partstype = (int)value.partstype;
			gt_idList.Clear();
			for (int i = 0; i < ((ItemInventory)mcurrentInventory).currentInvenItem.Count; i++)
			{
				if (((ItemInventory)mcurrentInventory).currentInvenItem[i].id != mSelectItem.id)
				{
					Item value2 = gamemanager.Instance.itemlist[((ItemInventory)mcurrentInventory).currentInvenItem[i].code];
					if (value.grade >= value2.grade)
					{
						gt_idList.Add(((ItemInventory)mcurrentInventory).currentInvenItem[i].id);
					}
				}
			}
			// The +1 counts the selected item, which is removed first and isn't in gt_idList.
			gt_listTotalCount = gt_idList.Count + 1;
			PacketInventoryItemRemoveReq packetInventoryItemRemoveReq = new PacketInventoryItemRemoveReq();
			packetInventoryItemRemoveReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemRemoveReq.DeleteType = 1;
			packetInventoryItemRemoveReq.itemIDX = mSelectItem.id;
			packetInventoryItemRemoveReq.ItemPos = 1;
			packetInventoryItemRemoveReq.count = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemRemoveReq);
		}
	}

	/// <summary>
	/// Single sale confirm. Only OK sends the removal; any other button does nothing.
	/// </summary>
	private void SubmitTradeOkCanclePopup(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			PacketInventoryItemRemoveReq packetInventoryItemRemoveReq = new PacketInventoryItemRemoveReq();
			packetInventoryItemRemoveReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemRemoveReq.DeleteType = 1;
			packetInventoryItemRemoveReq.itemIDX = mSelectItem.id;
			packetInventoryItemRemoveReq.ItemPos = 1;
			packetInventoryItemRemoveReq.count = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemRemoveReq);
		}
	}

	/// <summary>
	/// Buttons are told apart by comparing their label with the localized strings, so if two keys
	/// localized to the same text, the earlier branch would win.
	/// </summary>
	private void onItemDetailEQWindow(string buttonName, InventoryItem invenItem)
	{
		mSelectEQItem = invenItem;
		if (buttonName == BiLocalization.Get(100374))
		{
			RequestEnchentItem(mSelectEQItem);
		}
		else if (buttonName == BiLocalization.Get(100384))
		{
			RequestWorkItem(mSelectEQItem);
		}
		else if (buttonName == BiLocalization.Get(100501))
		{
			RequestItemUnEQ();
		}
	}

	/// <summary>
	/// Same label routing for the inventory popup: enhance, work, sell confirmation or equip.
	/// </summary>
	private void onItemDetailInInventory(string buttonName, InventoryItem invenItem)
	{
		mSelectItem = invenItem;
		if (buttonName == BiLocalization.Get(100374))
		{
			RequestEnchentItem(mSelectItem);
		}
		else if (buttonName == BiLocalization.Get(100384))
		{
			RequestWorkItem(mSelectItem);
		}
		else if (buttonName == BiLocalization.Get(100240))
		{
			RequestSubmitTrade();
		}
		else if (buttonName == BiLocalization.Get(100684))
		{
			RequestItemEq();
		}
	}

	/// <summary>
	/// Consumable popup routing: sell goes to TradeSale, and the key 201326 button opens
	/// LevelTraining.
	/// </summary>
	private void onItemDetailInConsumable(string buttonName, InventoryItem invenItem)
	{
		mSelectItem = invenItem;
		if (buttonName == BiLocalization.Get(100240))
		{
			TradeSale();
		}
		else if (buttonName == BiLocalization.Get(201326))
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp("LevelTraining", true);
		}
	}

	/// <summary>
	/// Opens WorkEquipUI with the item, then closes the detail popups.
	/// </summary>
	private void RequestWorkItem(InventoryItem item)
	{
		WorkEquipUI workEquipUI = BiSingleton<UIMgr>.Instance.OpenPopUp("WorkEquipUI", true) as WorkEquipUI;
		workEquipUI.selectItem = item;
		CloseDetailUI();
	}

	/// <summary>
	/// RING and NECK parts only get a notice, and the method returns without closing the detail
	/// popups. Any other part opens EnchentEquipUI with the item and closes the detail popups.
	/// </summary>
	public void RequestEnchentItem(InventoryItem item)
	{
		Item value = gamemanager.Instance.itemlist[item.code];
		if (value.partstype == Item.Parts.RING || value.partstype == Item.Parts.NECK)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100290));
			return;
		}
		EnchentEquipUI enchentEquipUI = BiSingleton<UIMgr>.Instance.OpenPopUp("EnchentEquipUI", true) as EnchentEquipUI;
		enchentEquipUI.enchentItem = item;
		CloseDetailUI();
	}

	/// <summary>
	/// Creates the preview model on first use, with the job name plus "Dummy" as its prefab name.
	/// It then copies the character's eight equipped part codes into fixed indexes (glove 0, head
	/// 1, shoes 2, shoulder 3, lower 4, upper 5, left weapon 6, right weapon 7) and from there into
	/// the local player's changepartsarray.
	/// </summary>
	public void CreatePlayerObject()
	{
		if (mUIModel == null)
		{
			mUIModel = UIModel.Create();
			mUIModel.Init(mRotateParentOBJ.GetComponent<UITexture>());
		}
		mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy", "freecycle01");
		// UIModelLoadingComplete runs when the model reports it has finished loading.
		mUIModel.onComplete = UIModelLoadingComplete;
		gamemanager.Instance.localplayerparts[0] = NetDataManager.Instance.playCharacter.GloveItemCode;
		gamemanager.Instance.localplayerparts[1] = NetDataManager.Instance.playCharacter.HeadItemCode;
		gamemanager.Instance.localplayerparts[4] = NetDataManager.Instance.playCharacter.LowerItemCode;
		gamemanager.Instance.localplayerparts[2] = NetDataManager.Instance.playCharacter.ShoesItemCode;
		gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
		gamemanager.Instance.localplayerparts[7] = NetDataManager.Instance.playCharacter.RightWeaponCode;
		gamemanager.Instance.localplayerparts[3] = NetDataManager.Instance.playCharacter.ShoulderItemCode;
		gamemanager.Instance.localplayerparts[5] = NetDataManager.Instance.playCharacter.UpperItemCode;
		for (int i = 0; i < 8; i++)
		{
			gamemanager.Instance.localplayer.changepartsarray[i] = gamemanager.Instance.localplayerparts[i];
		}
	}

	/// <summary>
	/// Once the model has loaded, the local player is loaded. It is given the current character's
	/// status and the shared item status, and its ability values are recalculated.
	/// </summary>
	private void UIModelLoadingComplete(object param)
	{
		gamemanager.Instance.localplayer.Load(true);
		gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
		gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
		gamemanager.Instance.localplayer.CalcAbility();
	}

	/// <summary>
	/// Sends at most one request per call, checking in order item lists 1, 2 and 3, then character
	/// status. It returns true only when all four are cached. Each answer reaches OnRecivePacket,
	/// which calls this again, so an empty cache takes four round trips before Reset runs.
	/// </summary>
	private bool RequstItemList()
	{
		if (!NetDataManager.Instance.item.ContainsKey(1))
		{
			PacketInventoryItemListReq packetInventoryItemListReq = new PacketInventoryItemListReq();
			packetInventoryItemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq.type = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq);
			return false;
		}
		if (!NetDataManager.Instance.item.ContainsKey(2))
		{
			PacketInventoryItemListReq packetInventoryItemListReq2 = new PacketInventoryItemListReq();
			packetInventoryItemListReq2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq2.type = 2;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq2);
			return false;
		}
		if (!NetDataManager.Instance.item.ContainsKey(3))
		{
			PacketInventoryItemListReq packetInventoryItemListReq3 = new PacketInventoryItemListReq();
			packetInventoryItemListReq3.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq3.type = 3;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq3);
			return false;
		}
		if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			// characterStatusID is set before the request is sent, so the status answer can be
			// stored under this character.
			NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
			PacketCharacterStatusReq packetCharacterStatusReq = new PacketCharacterStatusReq();
			packetCharacterStatusReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packetCharacterStatusReq);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Draws one equipment slot. A null item shows the empty sprite, the None icon, blank labels
	/// and no grade. Otherwise it shows the name, the limit level in green, the grade sprite and
	/// the icon, and it takes the level tag from the first equipped entry with this code. Examples:
	/// ItemLV 0 shows nothing, ItemLV 5 with maxLevel 10 shows "+5", and ItemLV 10 with maxLevel 10
	/// shows "+Max".
	/// </summary>
	private void EQItemOBJ(int index, Item item, int code)
	{
		UISprite emptySprite = mEquipItemObjList[index].transform.FindChild("Sprite").GetComponent<UISprite>();
		UITexture iconTexture = mEquipItemObjList[index].transform.FindChild("Equip/Texture").GetComponent<UITexture>();
		UILabel levelLabel = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Level").GetComponent<UILabel>();
		UILabel limitLevelLabel = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Bottom/Bot2").GetComponent<UILabel>();
		UILabel nameLabel = mEquipItemObjList[index].transform.FindChild("Equip/Lab_Top/Name").GetComponent<UILabel>();
		List<InventoryItem> items = NetDataManager.Instance.item[2].items;
		if (item == null)
		{
			emptySprite.gameObject.SetActive(true);
			iconTexture.mainTexture = LoadTexture("Icon/None");
			levelLabel.text = string.Empty;
			limitLevelLabel.text = string.Empty;
			nameLabel.text = string.Empty;
			UISprite gradeSprite = mEquipItemObjList[index].transform.FindChild("Equip/Grade").GetComponent<UISprite>();
			gradeSprite.gameObject.SetActive(false);
			gradeSprite.spriteName = string.Empty;
		}
		else
		{
			emptySprite.gameObject.SetActive(false);
			nameLabel.text = item.name.ToString();
			limitLevelLabel.text = item.limitlevel.ToString();
			limitLevelLabel.color = Color.green;
			UISprite gradeSprite = mEquipItemObjList[index].transform.FindChild("Equip/Grade").GetComponent<UISprite>();
			gradeSprite.gameObject.SetActive(true);
			gradeSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
			iconTexture.mainTexture = LoadTexture("Icon/" + item.iconfilename);
			for (int i = 0; i < items.Count; i++)
			{
				if (code == items[i].code)
				{
					if (items[i].ItemLV != 0)
					{
						if (item.maxLevel > items[i].ItemLV)
						{
							levelLabel.text = "+" + items[i].ItemLV;
						}
						else
						{
							levelLabel.text = "+Max";
						}
					}
					else
					{
						levelLabel.text = string.Empty;
					}
					break;
				}
			}
		}
		// The recommendation data for this slot is cleared first and then refilled only if the
		// code is actually equipped, so an empty slot leaves null and level 0.
		if (mInventory[0] != null)
		{
			((ItemInventory)mInventory[0]).targetparts[index] = null;
			((ItemInventory)mInventory[0]).targetpartsLevel[index] = 0;
		}
		for (int j = 0; j < items.Count; j++)
		{
			if (code == items[j].code && mInventory[0] != null)
			{
				((ItemInventory)mInventory[0]).targetparts[index] = item;
				((ItemInventory)mInventory[0]).targetpartsLevel[index] = items[j].ItemLV;
				break;
			}
		}
	}

	/// <summary>
	/// Redraws every slot from the EQ code table. A code not found in itemlist draws an empty slot.
	/// For jobs other than Guardian, a weapon in slot 6 or 7 is also drawn into the other weapon
	/// slot. Example: slot 6 holds a weapon, so it is drawn into 6 and 7, i is bumped to 7, and the
	/// loop moves on to 8. If slot 6 is empty and slot 7 holds a weapon, 7 is drawn and then copied
	/// into 6.
	/// </summary>
	private void EQItemReset()
	{
		for (int i = 0; i < mEquipItemObjList.Count; i++)
		{
			int itemEQCode = NetDataManager.Instance.GetItemEQCode(i);
			Item value = null;
			if (!gamemanager.Instance.itemlist.TryGetValue(itemEQCode, out value))
			{
				EQItemOBJ(i, null, itemEQCode);
				continue;
			}
			EQItemOBJ(i, value, itemEQCode);
			if (NetDataManager.Instance.playCharacter.Job != ClassType.Guardian && (i == 6 || i == 7))
			{
				int index = (i != 6) ? 6 : 7;
				EQItemOBJ(index, value, itemEQCode);
				if (i == 6)
				{
					i++;
				}
			}
		}
		// Recommendations are switched on and the equipment inventory refreshed, so it reflects
		// the targetparts just written.
		if (mInventory[0] != null)
		{
			((ItemInventory)mInventory[0]).bRecommands = true;
			((ItemInventory)mInventory[0]).Reset();
		}
	}

	/// <summary>
	/// Wires every button and the model drag to this class's handlers.
	/// </summary>
	private void BtnSet()
	{
		GameObject assetPanel = base.transform.FindChild("Asset").gameObject;
		SetChildBtn(assetPanel);
		GameObject gemButton = base.transform.FindChild("Asset/Gem/GemButton").gameObject;
		UIEventListenerSM.Get(gemButton).onClick = OnClick;
		GameObject goldButton = base.transform.FindChild("Asset/Gold/GoldButton").gameObject;
		UIEventListenerSM.Get(goldButton).onClick = OnClick;
		GameObject prevButton = base.transform.FindChild("Itembox1/Btn_ChangeLeft").gameObject;
		UIEventListenerSM.Get(prevButton).onClick = OnClick;
		GameObject nextButton = base.transform.FindChild("Itembox1/Btn_ChangeRight").gameObject;
		UIEventListenerSM.Get(nextButton).onClick = OnClick;
		GameObject detailInfoButton = base.transform.FindChild("Itembox1/Model_Status/Btn_Detailinfo").gameObject;
		UIEventListenerSM.Get(detailInfoButton).onClick = OnClick;
		GameObject skillInfoButton = base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo").gameObject;
		UIEventListenerSM.Get(skillInfoButton).onClick = OnClick;
		mEquipItemObjList.Clear();
		GameObject itembox1 = base.transform.FindChild("Itembox1").gameObject;
		// childCount only bounds the search for Equip0 to EquipN-1; children named otherwise are
		// skipped.
		for (int i = 0; i < itembox1.transform.childCount; i++)
		{
			if (itembox1.transform.FindChild("Equip" + i) != null)
			{
				GameObject equipSlot = itembox1.transform.FindChild("Equip" + i).gameObject;
				// Renaming every slot to "Equip" lets OnClick match one case and read the slot
				// number from Count instead.
				equipSlot.name = "Equip";
				UIEventListenerSM.Get(equipSlot).onClick = OnClick;
				UIEventListenerSM.Get(equipSlot).Count = i;
				mEquipItemObjList.Add(equipSlot);
			}
		}
		UIEventListenerSM.Get(mRotateParentOBJ).onDrag += OnDrag;
		mButton[0] = base.transform.FindChild("Asset/View/View1").gameObject;
		UIEventListenerSM.Get(mButton[0]).onClick = OnClick;
		mButton[1] = base.transform.FindChild("Asset/View/View2").gameObject;
		UIEventListenerSM.Get(mButton[1]).onClick = OnClick;
	}

	/// <summary>
	/// Dragging the Model object turns the preview by the negated horizontal delta. A drag before
	/// the model exists is ignored.
	/// </summary>
	public override void OnDrag(GameObject go, Vector2 delta)
	{
		switch (go.name)
		{
		case "Model":
			if (mUIModel != null)
			{
				mUIModel.Rotate(0f - delta.x);
			}
			break;
		}
		base.OnDrag(go, delta);
	}

	/// <summary>
	/// Rebuilds the whole view from cached data: inventory filters, name, level, currencies and the
	/// double-cubic badge. It then clears both selections, reapplies the current tab, redraws the
	/// equipment slots, rebuilds the model, closes the detail popups and applies the skill button
	/// lock.
	/// </summary>
	public override void Reset()
	{
		if (mInventory[0] != null)
		{
			((ItemInventory)mInventory[0]).job = NetDataManager.Instance.playCharacter.Job;
			((ItemInventory)mInventory[0]).cullingLV = NetDataManager.Instance.playCharacter.LV;
		}
		// Uses the name sprite when the prefab has one; otherwise it falls back to a text label.
		if (base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite") != null && base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>().spriteName = SetCharSpriteName(NetDataManager.Instance.playCharacter.Job);
		}
		else if (base.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>().text = SetCharName((byte)gamemanager.Instance.localplayer.player);
		}
		if (base.transform.FindChild("Itembox1/Model_Status/LV/Number") != null)
		{
			// Levels are drawn with digit sprites. Example: LV 7 sets Lev1 to 7 and hides Lev2; LV
			// 37 sets Lev1 to 3 and shows Lev2 as 7.
			if (NetDataManager.Instance.playCharacter.LV < 10)
			{
				base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(NetDataManager.Instance.playCharacter.LV);
				base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(false);
			}
			else
			{
				int tensDigit = NetDataManager.Instance.playCharacter.LV / 10;
				int onesDigit = NetDataManager.Instance.playCharacter.LV % 10;
				base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = SetNumSpriteName(tensDigit);
				base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(true);
				base.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").GetComponent<UISprite>().spriteName = SetNumSpriteName(onesDigit);
			}
		}
		else if (base.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>() != null)
		{
			base.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.playCharacter.LV;
		}
		base.transform.FindChild("Asset/Gold/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Gold.ToString();
		base.transform.FindChild("Asset/Gem/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Cash.ToString();
		// Shows Rpiont with a fixed "/1000" suffix.
		base.transform.FindChild("Asset/Heart/Label").GetComponent<UILabel>().text = NetDataManager.Instance.userData.Rpiont.ToString() + "/1000";
		if (NetDataManager.Instance.bDoubleCubic == 1)
		{
			base.transform.FindChild("Asset/Dialbox").gameObject.SetActive(true);
		}
		else
		{
			base.transform.FindChild("Asset/Dialbox").gameObject.SetActive(false);
		}
		// Selections are cleared so no action from the previous state can fire after a rebuild.
		mSelectItem = (mSelectEQItem = null);
		SetActionInventory(mToggle);
		EQItemReset();
		CreatePlayerObject();
		CloseDetailUI();
		LockBtnByClanLevel();
	}

	/// <summary>
	/// Applies a confirmed equip to the cache. It creates list 2 if needed, and removes the
	/// equipped entries (nonzero code, not Etc) whose part equals mSelectItem.EqPos, keeping the
	/// last one removed. It takes the selected item out of list 1 by id, puts it into list 2, and
	/// returns the replaced item to list 1. It then refreshes the inventory and the slots.
	/// </summary>
	private void RecvItemEquip()
	{
		InventoryItem inventoryItem = null;
		if (!NetDataManager.Instance.item.ContainsKey(2))
		{
			InventoryItemList inventoryItemList2 = new InventoryItemList();
			inventoryItemList2.type = 2;
			NetDataManager.Instance.item.Add(2, inventoryItemList2);
		}
		else
		{
			for (int i = 0; i < NetDataManager.Instance.item[2].items.Count; i++)
			{
				int code = NetDataManager.Instance.item[2].items[i].code;
				if (code == 0)
				{
					continue;
				}
				Item item = gamemanager.Instance.itemlist[code];
				if (item.type == Item.ItemType.Etc)
				{
					continue;
				}
				if ((int)item.partstype == mSelectItem.EqPos)
				{
					inventoryItem = NetDataManager.Instance.item[2].items[i];
					NetDataManager.Instance.item[2].items.RemoveAt(i);
				}
			}
		}
		for (int j = 0; j < NetDataManager.Instance.item[1].items.Count; j++)
		{
			long id = NetDataManager.Instance.item[1].items[j].id;
			if (id == mSelectItem.id)
			{
				NetDataManager.Instance.item[1].items.RemoveAt(j);
			}
		}
		NetDataManager.Instance.item[2].items.Add(mSelectItem);
		if (inventoryItem != null)
		{
			NetDataManager.Instance.item[1].items.Add(inventoryItem);
		}
		mcurrentInventory.Reset();
		ResetEQ(mSelectItem.EqPos, mSelectItem.code);
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2 && !bTutorialEvent)
		{
			// The flag is set before RequestItemEq, because in tutorial step 2 that call re-enters
			// this method synchronously, and the flag stops a second automatic equip.
			bTutorialEvent = true;
			// For Guardian, the first inventory item is then equipped automatically, but only if
			// list 1 still has one.
			if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN && NetDataManager.Instance.item[1].items.Count > 0)
			{
				mSelectItem = NetDataManager.Instance.item[1].items[0];
				RequestItemEq();
			}
			TutorialManager.Instance.SendFINISHED_thisState();
		}
	}

	/// <summary>
	/// Writes the new equipment into the EQ code table. In tutorial step 2 it sets fixed weapon
	/// codes per job on the character, the table and localplayerparts, then calls Reset directly.
	/// Otherwise a part below 8 updates one entry of the table, and any other value redraws all
	/// slots; it then requests character status, whose answer leads through RequstItemList to
	/// Reset.
	/// </summary>
	private void ResetEQ(int parts, int itemCode)
	{
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 2)
		{
			if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
			{
				NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 118101;
				NetDataManager.Instance.playCharacter.RightWeaponCode = 117101;
				NetDataManager.Instance.SetEQCode(6, NetDataManager.Instance.playCharacter.LeftWeaponItemCode);
				NetDataManager.Instance.SetEQCode(7, NetDataManager.Instance.playCharacter.RightWeaponCode);
				gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
				gamemanager.Instance.localplayerparts[7] = NetDataManager.Instance.playCharacter.RightWeaponCode;
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
			{
				NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 127101;
				NetDataManager.Instance.SetEQCode(6, NetDataManager.Instance.playCharacter.LeftWeaponItemCode);
				gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
			{
				NetDataManager.Instance.playCharacter.RightWeaponCode = 137101;
				NetDataManager.Instance.SetEQCode(6, NetDataManager.Instance.playCharacter.LeftWeaponItemCode);
				gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
			}
			else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
			{
				NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 147101;
				NetDataManager.Instance.SetEQCode(6, NetDataManager.Instance.playCharacter.LeftWeaponItemCode);
				gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
			}
			else
			{
				NetDataManager.Instance.SetEQCode(parts, itemCode);
			}
			Reset();
		}
		else
		{
			if (parts < 8)
			{
				NetDataManager.Instance.SetEQCode(parts, itemCode);
			}
			else
			{
				EQItemReset();
			}
			// characterStatusID is set first, so the status answer is stored under this character.
			NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
			PacketCharacterStatusReq packetCharacterStatusReq = new PacketCharacterStatusReq();
			packetCharacterStatusReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packetCharacterStatusReq);
		}
	}

	/// <summary>
	/// Applies a confirmed unequip to the cache. It removes the equipped entries whose part equals
	/// mSelectEQItem.EqPos, appends the last one removed to list 1, and records code 0 for that
	/// slot.
	/// </summary>
	private void RecvItemUnEquip()
	{
		InventoryItem item = null;
		if (!NetDataManager.Instance.item.ContainsKey(2))
		{
			InventoryItemList inventoryItemList2 = new InventoryItemList();
			inventoryItemList2.type = 2;
			NetDataManager.Instance.item.Add(2, inventoryItemList2);
		}
		else
		{
			for (int i = 0; i < NetDataManager.Instance.item[2].items.Count; i++)
			{
				int code = NetDataManager.Instance.item[2].items[i].code;
				if (code != 0)
				{
					Item itemData = gamemanager.Instance.itemlist[code];
					if ((int)itemData.partstype == mSelectEQItem.EqPos)
					{
						item = NetDataManager.Instance.item[2].items[i];
						NetDataManager.Instance.item[2].items.RemoveAt(i);
					}
				}
			}
		}
		NetDataManager.Instance.item[1].items.Add(item);
		ResetEQ(mSelectEQItem.EqPos, 0);
	}

	/// <summary>
	/// Dispatches server answers. List and status answers continue the RequstItemList chain, and
	/// the item-move answer applies equip or unequip according to mRequestAction. A grade-delete
	/// answer asks for list 1 again. A remove answer updates list 1 on the equipment tab or list 3
	/// otherwise.
	/// </summary>
	public override void OnRecivePacket(int packet)
	{
		if (PacketInventoryItemListAns.getid() == packet)
		{
			if (RequstItemList())
			{
				Reset();
			}
		}
		else if (PacketCharacterStatusAns.getid() == packet)
		{
			if (RequstItemList())
			{
				Reset();
			}
		}
		else if (PacketItemMoveAns.getid() == packet)
		{
			switch (mRequestAction)
			{
			case Action.Equip:
				RecvItemEquip();
				break;
			case Action.UnEquip:
				RecvItemUnEquip();
				break;
			}
		}
		else if (PacketItemGradeDelAns.getid() == packet)
		{
			PacketInventoryItemListReq packetInventoryItemListReq = new PacketInventoryItemListReq();
			packetInventoryItemListReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packetInventoryItemListReq.type = 1;
			Networker.Instance.mIOCPClient.send(packetInventoryItemListReq);
			// This refresh runs before the requested list arrives, so it shows the cache as it is
			// now; the list answer later triggers a full Reset through RequstItemList.
			mcurrentInventory.Reset();
		}
		else if (PacketInventoryItemRemoveAns.getid() == packet)
		{
			if (mToggle == E_TOGGLE.ET_INVEN)
			{
				List<InventoryItem> items = NetDataManager.Instance.item[1].items;
				for (int i = 0; i < items.Count; i++)
				{
					if (mSelectItem.id == items[i].id)
					{
						// A stack of one or less is removed; otherwise it shrinks by one, which
						// matches the count of 1 sent by every equipment-tab removal here.
						if (NetDataManager.Instance.item[1].items[i].Count <= 1)
						{
							NetDataManager.Instance.item[1].items.RemoveAt(i);
						}
						else
						{
							NetDataManager.Instance.item[1].items[i].Count--;
						}
						break;
					}
				}
				// Outside a batch the inventory refreshes now; during a batch the coroutine sends
				// the next removal, and refreshes only when the batch ends.
				if (!bGradeTrade)
				{
					mcurrentInventory.Reset();
				}
				else
				{
					// Started by string name so that Open can stop it with
					// StopCoroutine("WaitGradeTrade").
					StartCoroutine("WaitGradeTrade");
				}
			}
			else
			{
				// Consumable tab: the stack is reduced by the sold count, then the selection and
				// count are cleared.
				SuccessInventoryItemRemove();
				mSelectItem = null;
				mSaleCount = 0;
				mcurrentInventory.Reset();
			}
		}
		base.OnRecivePacket(packet);
	}

	/// <summary>
	/// A level-too-low error closes the detail popups; every error still goes to the base handler.
	/// </summary>
	public override void OnErrorPacket(short id, short errorDetail)
	{
		switch ((Networker.ErrorType)errorDetail)
		{
		case Networker.ErrorType.IS_CE_LV_LACK:
			CloseDetailUI();
			break;
		}
		base.OnErrorPacket(id, errorDetail);
	}

	/// <summary>
	/// Sends the removal for the first item in list 1, in list order, whose id is still in
	/// gt_idList. It makes that item mSelectItem, records its name and drops the id from gt_idList.
	/// It returns false once no remaining id matches an item in list 1, which ends the batch.
	/// </summary>
	private bool SendGradeTrade(byte grade, int partstype)
	{
		List<InventoryItem> items = NetDataManager.Instance.item[1].items;
		for (int i = 0; i < items.Count; i++)
		{
			for (int j = 0; j < gt_idList.Count; j++)
			{
				if (items[i].id != gt_idList[j])
				{
					continue;
				}
				mSelectItem = items[i];
				Item item = gamemanager.Instance.itemlist[items[i].code];
				gt_name = item.name;
				PacketInventoryItemRemoveReq packetInventoryItemRemoveReq = new PacketInventoryItemRemoveReq();
				packetInventoryItemRemoveReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				packetInventoryItemRemoveReq.DeleteType = 1;
				packetInventoryItemRemoveReq.itemIDX = items[i].id;
				packetInventoryItemRemoveReq.ItemPos = 1;
				packetInventoryItemRemoveReq.count = 1;
				Networker.Instance.mIOCPClient.send(packetInventoryItemRemoveReq);
				gt_idList.RemoveAt(j);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Waits 0.3 seconds after each removal answer before sending the next one. Progress example
	/// with a total of 4: after the first answer, SendGradeTrade leaves 2 ids, so the text reads
	/// [2/4]; then [3/4] and [4/4]. The next answer finds nothing, so the flag is cleared, the
	/// inventory refreshed and the popup closed.
	/// </summary>
	private IEnumerator WaitGradeTrade()
	{
		yield return new WaitForSeconds(0.3f);
		if (!SendGradeTrade(gt_grade, gt_partstype))
		{
			bGradeTrade = false;
			mcurrentInventory.Reset();
			if (m_DelayPopup != null)
			{
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
			}
			m_DelayPopup = null;
			yield break;
		}
		string msg = "[" + (gt_listTotalCount - gt_idList.Count) + "/" + gt_listTotalCount + "] ";
		if (m_DelayPopup != null)
		{
			m_DelayPopup.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = msg + gt_name + BiLocalization.Get(100245);
			// The very long delay keeps the popup up until this coroutine closes it by name at the
			// end of the batch.
			m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999f;
		}
		else
		{
			m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(msg + gt_name + BiLocalization.Get(100245), 99999f, false);
		}
	}

	/// <summary>
	/// Shrinks the sold consumable stack in list 3. A stack of one or less is removed outright;
	/// otherwise mSaleCount is subtracted and the entry removed if that leaves 0 or less. Example:
	/// Count 5 with 2 sold leaves 3; Count 5 with 5 sold leaves 0 and the entry is removed.
	/// </summary>
	private void SuccessInventoryItemRemove()
	{
		List<InventoryItem> items = NetDataManager.Instance.item[3].items;
		for (int i = 0; i < items.Count; i++)
		{
			if (mSelectItem.id == items[i].id)
			{
				if (NetDataManager.Instance.item[3].items[i].Count <= 1)
				{
					NetDataManager.Instance.item[3].items.RemoveAt(i);
				}
				else
				{
					NetDataManager.Instance.item[3].items[i].Count -= mSaleCount;
					if (NetDataManager.Instance.item[3].items[i].Count <= 0)
					{
						NetDataManager.Instance.item[3].items.RemoveAt(i);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// The skill info button is clickable when ClanLV is at least 2 or tutorial mode is on.
	/// Otherwise its collider is disabled and the Black overlay shown.
	/// </summary>
	public void LockBtnByClanLevel()
	{
		if (NetDataManager.Instance.userData.ClanLV >= 2 || TutorialManager.Instance.bTutorialMode)
		{
			base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo").GetComponent<Collider>().enabled = true;
			base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo").FindChild("Black").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo").GetComponent<Collider>().enabled = false;
			base.transform.FindChild("Itembox1/Model_Status/Btn_Skillinfo").FindChild("Black").gameObject.SetActive(true);
		}
	}
}
