/*
 * Keeps the player's material inventory as MaterialInfor entries matched by Id, merging counts
 * instead of adding duplicates. Every add path either raises the count of an entry with the same
 * Id or appends a new one. It then reorders the list by material type, saves the whole object as
 * JSON and dispatches the achievement-update event. Spending goes through decreaseAmountById,
 * which subtracts only when enough is held and drops entries that reach zero; the public
 * DecreaseAmount overloads save once afterwards. Most changes are also reported to Tracking with a
 * signed amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sydelio.Common;

public class OwnedMaterialData
{
	public List<MaterialInfor> items = new List<MaterialInfor>();

	public OwnedMaterialData()
	{
	}

	public void AddItem(MaterialInfor item)
	{
		// When the Id is already held, this overload adds exactly one, whatever Count the argument
		// carries.
		MaterialInfor mat = items.Find((MaterialInfor i) => i.Id == item.Id);
		if (mat != null)
		{
			mat.Count++;
		}
		else
		{
			// The caller's own instance is stored, with its existing Count, so later merges change
			// that object.
			items.Add(item);
		}
		SortByType();
		Save();
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
	}

	public void AddItem(MaterialInfor item, int amount, SMScene scene = SMScene.None)
	{
		MaterialInfor mat = items.Find((MaterialInfor i) => i.Id == item.Id);
		if (mat != null)
		{
			mat.Count += amount;
		}
		else
		{
			// Unlike the single-item overload, the stored entry is the result of
			// CloneWithCount(amount) rather than the argument itself.
			items.Add(item.CloneWithCount(amount));
		}
		SortByType();
		Save();
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
		Tracking.LogMaterial(item.Id, amount, scene);
	}

	public void AddItem(string id, int count, SMScene scene = SMScene.None)
	{
		MaterialInfor mat = items.Find((MaterialInfor i) => i.Id == id);
		if (mat != null)
		{
			mat.Count += count;
		}
		else
		{
			// If the base data has no definition for this id, nothing is added, but Save, the
			// event and Tracking still run.
			Utilities.Log(id + " is not exist");
			MaterialInfor newMat = DataManager.instance.MaterialBaseData.GetItem(id);
			if (newMat != null)
			{
				items.Add(newMat.CloneWithCount(count));
			}
		}
		SortByType();
		Save();
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
		Tracking.LogMaterial(id, count, scene);
	}

	public void AddItems(List<MaterialInfor> list, SMScene scene = SMScene.None)
	{
		if (list == null || list.Count == 0)
		{
			return;
		}
		foreach (MaterialInfor item in list)
		{
			MaterialInfor mat = items.Find((MaterialInfor i) => i.Id == item.Id);
			if (mat != null)
			{
				mat.Count += item.Count;
			}
			else
			{
				items.Add(item);
			}
			// Tracking is logged per entry, while sorting, saving and the event happen once after
			// the loop.
			Tracking.LogMaterial(item.Id, item.Count, scene);
		}
		SortByType();
		Save();
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
	}

	public void RemoveItem(MaterialInfor item, SMScene scene = SMScene.None)
	{
		// Removal is by reference and neither saves nor dispatches; Tracking gets the entry's full
		// count as a negative amount.
		items.Remove(item);
		Tracking.LogMaterial(item.Id, -item.Count, scene);
	}

	public MaterialInfor GetItem(string id)
	{
		return items.Find((MaterialInfor i) => i.Id == id);
	}

	public List<MaterialInfor> GetItems(string id)
	{
		return items.FindAll((MaterialInfor i) => i.Id == id);
	}

	public int GetNoOfItem(string id)
	{
		MaterialInfor mat = items.Find((MaterialInfor i) => i.Id == id);
		// An Id that is not held reads as 0 rather than null.
		return (mat == null) ? 0 : mat.Count;
	}

	public void ClearEmptyMaterial()
	{
		// Only drops entries whose Count is exactly zero; the result is not saved here.
		items.RemoveAll((MaterialInfor m) => m.Count == 0);
	}

	public void SortById()
	{
		items.Sort(delegate (MaterialInfor first, MaterialInfor second)
		{
			return string.CompareOrdinal(first.Id, second.Id);
		});
	}

	public void SortByType()
	{
		// OrderBy is a stable sort, so entries of the same type keep their order; ToList builds a
		// new list, so references to the old list stop seeing changes.
		items = items.OrderBy((MaterialInfor x) => (int)x.MatType).ToList<MaterialInfor>();
	}

	public void SortByName()
	{
		items.Sort(delegate (MaterialInfor first, MaterialInfor second)
		{
			return string.CompareOrdinal(first.Name, second.Name);
		});
	}

	private void decreaseAmountById(string id, int amount, SMScene scene = SMScene.None)
	{
		MaterialInfor mat = items.Find((MaterialInfor m) => m.Id == id);
		// Example: holding 5 and spending 5 leaves 0 and removes the entry; spending 6 changes
		// nothing and only logs.
		if (mat != null && mat.Count >= amount)
		{
			mat.Count -= amount;
			if (mat.Count == 0)
			{
				items.Remove(mat);
			}
			EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
			Tracking.LogMaterial(id, -amount, scene);
		}
		else
		{
			Utilities.Log("Cannot find " + id + " or amount > then");
		}
	}

	public void DecreaseAmount(string id, int amount, SMScene scene = SMScene.None)
	{
		decreaseAmountById(id, amount, scene);
		Save();
	}

	public void DecreaseAmount(WeaponInfor weapon, int level = 0, SMScene scene = SMScene.None)
	{
		MaterialCraftInfo mat2use = weapon.GetMaterialNeed(level);
		// Each of the three slots is spent only when its id is non-empty, and each check is
		// independent, so a short slot does not stop the others.
		if (mat2use.FirstMatId != string.Empty)
		{
			decreaseAmountById(mat2use.FirstMatId, mat2use.FirstMatQuantity, scene);
		}
		if (mat2use.SecondMatId != string.Empty)
		{
			decreaseAmountById(mat2use.SecondMatId, mat2use.SecondMatQuantity, scene);
		}
		if (mat2use.ThirdMatId != string.Empty)
		{
			decreaseAmountById(mat2use.ThirdMatId, mat2use.ThirdMatQuantity, scene);
		}
		Save();
	}

	public void DecreaseAmount(MaterialInfor info, int amount, SMScene scene = SMScene.None)
	{
		decreaseAmountById(info.Id, amount, scene);
		Save();
	}

	public void Save()
	{
		// The same JSON is written to preferences and to the local "UserData"/"Inventory" store.
		PrefData.OwnedMaterials = JsonUtility.ToJson(this);
		Utilities.SaveUserDataToLocal(JsonUtility.ToJson(this), "UserData", "Inventory");
	}

	public void ResetToDefault()
	{
		// The list is emptied and then replaced, and the empty state is saved.
		items.Clear();
		items = new List<MaterialInfor>();
		Save();
	}
}
