/*
 * Delegate types for list items and views, taking nothing, a ListItem, pointer event data, or
 * both.
 */
using UnityEngine.EventSystems;

namespace Tellaren
{
    public delegate void ListItemEvent();
    public delegate void ListItemPointerEvent(PointerEventData eventData);
    public delegate void ListViewEvent();
    public delegate void ListViewItemEvent(ListItem item);
    public delegate void ListViewPointerEvent(ListItem item, PointerEventData eventData);
}
