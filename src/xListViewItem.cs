using UnityEngine;

/// <summary>
/// A row of xListView; idx is the data index it shows, -1 while pooled.
/// </summary>
public class xListViewItem : MonoBehaviour {
	public int idx = -1;
}
