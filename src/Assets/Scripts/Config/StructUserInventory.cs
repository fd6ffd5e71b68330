/*
 * Serializable snapshot of the inventory slot lists and titan stock, filled by
 * UserData.GetUserInventory and read back by SetFromStruct.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StructUserInventory
{
    public List<int> mainInventory;
    public List<int> mainInventoryContent;
    public List<int> secondaryInventory;
    public List<int> secondaryInventoryContent;
    public List<int> equippedInventory;
    public List<int> equippedInventoryContent;
    public List<int> upgradedInventory;
    public List<int> upgradedInventoryContent;
    public List<int> titanStock;
}
