// Stands in for the table grid and list view UI libraries: columns, rows and a cell selection are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Element
{
	public string value;
}

public class Elements : List<Element>
{
	public void Add(string value) => Add(new Element { value = value });
}

public class Datum
{
	public string uid;
	public Elements elements = new Elements();

	public static Datum Body(string uid) => new Datum { uid = uid };
}

public class Column
{
	public int idx;
	public string headerValue;
	public Sprite headerIcon;
}

public class Table : MonoBehaviour
{
	public List<Datum> data = new List<Datum>();
	public List<Column> columns = new List<Column>();
	Action<Datum, Column> onSelected;
	Action<Column, PointerEventData> onHeaderClick;
	int row, col;

	public void ResetTable()
	{
		data.Clear();
		columns.Clear();
		row = col = 0;
	}

	/// <summary>
	/// In this stub, onChange is dropped and the column gets no header, so an edit never reaches
	/// the callback.
	/// </summary>
	public void AddInputColumn(Action<Datum, Column, string, string> onChange) => AddTextColumn(null);
	public void AddTextColumn(string header) => columns.Add(new Column { idx = columns.Count, headerValue = header });

	// The second and third arguments are taken as the game code passes them and not used.
	public void Initialize(Action<Datum, Column> onSelected, object options = null, bool flag = false, Action<Column, PointerEventData> onHeaderClick = null)
	{
		this.onSelected = onSelected;
		this.onHeaderClick = onHeaderClick;
	}

	public void StartRenderEngine() { }

	public void ClickHeader(Column column, PointerEventData e) => onHeaderClick?.Invoke(column, e);

	public void MoveSelectionRight() => Select(row, col + 1);
	public void MoveSelectionLeft() => Select(row, col - 1);
	public void MoveSelectionUp() => Select(row - 1, col);
	public void MoveSelectionDown() => Select(row + 1, col);

	void Select(int r, int c)
	{
		if (data.Count == 0 || columns.Count == 0)
			return;
		row = Math.Clamp(r, 0, data.Count - 1);
		col = Math.Clamp(c, 0, columns.Count - 1);
		onSelected?.Invoke(data[row], columns[col]);
	}
}

namespace Tellaren
{
	public class ListItem : MonoBehaviour { }
}
