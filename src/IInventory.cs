/*
 * Declares the inventory kinds and two selection listener interfaces: one receives a teeth count,
 * the other the chosen GearUI.
 */
using System;
public interface IInventoryType
{
	INVENTORY_TYPE Type { get; }
}

public enum INVENTORY_TYPE
{
	GEAR,
	AXIS,
}

public interface IInventoryListener
{
	void OnSelectItem(int teethCount);
}

public interface IInventoryItemListener
{
	void OnSelectItem(GearUI gearUI);
}
