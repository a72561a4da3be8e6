/*
 * Supplies a list's item count, the item type for each index, and a GameObject for a given index.
 */
using UnityEngine;

public interface IContentFiller
{
    GameObject GetListItem(int index, int itemType, GameObject obj);
    int GetItemCount();
    int GetItemType(int index);
}
