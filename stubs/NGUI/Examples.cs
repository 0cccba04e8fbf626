// Stands in for the NGUI example scripts the game builds on: the inventory (InvBaseItem, an item kind
// from a database; InvGameItem, an item with quality and level; InvDatabase, the item lists;
// InvEquipment, the items worn in each slot; UIItemStorage, a numbered store of items; UIItemSlot, a
// slot that swaps its item with the one held on click) and SpinWithMouse (turns a model as the
// player drags across it).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id = 0;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Worn, Plain, Sturdy, Fine, Polished, Superior, Crafted, Enchanted, Rare, Epic, Legendary }

	[SerializeField] int mBaseItemID = 0;
	InvBaseItem mBaseItem;

	public Quality quality = Quality.Plain;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		mBaseItem = bi;
	}

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> s_list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The databases on active objects.</summary>
	public static InvDatabase[] list { get { return s_list.ToArray(); } }

	void OnEnable() { s_list.Add(this); }
	void OnDisable() { s_list.Remove(this); }

	/// <summary>The item kind with this id in any database, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in s_list)
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	/// <summary>Wears the item in its slot; returns what was there (or the item itself if it cannot be worn).</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>Puts the item in the slot and returns the one taken out.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
		int index = (int)slot - 1;
		int count = System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length - 1;
		if (mItems == null) mItems = new InvGameItem[count];
		InvGameItem prev = mItems[index];
		mItems[index] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None || mItems == null) return null;
		return mItems[(int)slot - 1];
	}
}

public class UIItemStorage : MonoBehaviour
{
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		return (slot >= 0 && slot < mItems.Count) ? mItems[slot] : null;
	}

	/// <summary>Puts the item in the numbered slot and returns the one taken out.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item picked up from a slot and not yet put down.
	static InvGameItem s_draggedItem;

	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts the item in the slot and returns the one that was there.</summary>
	protected abstract InvGameItem Replace(InvGameItem item);

	/// <summary>The item held and the slot's item change places.</summary>
	void OnClick()
	{
		if (s_draggedItem != null || observedItem != null) s_draggedItem = Replace(s_draggedItem);
	}
}

public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;
	/// <summary>While set, drags do not turn the model.</summary>
	public bool isRotationBan = false;

	/// <summary>A new model is shown: it starts again facing front.</summary>
	public void SetPosition(string modelName)
	{
		Transform t = target != null ? target : transform;
		t.localRotation = Quaternion.Euler(0f, 0f, 0f);
	}

	void OnDrag(Vector2 delta)
	{
		if (isRotationBan) return;
		Transform t = target != null ? target : transform;
		t.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * t.localRotation;
	}
}
