/*
 * Loads comma-separated text into the `Table` component on the same object, writes it back out as
 * text, and re-sorts it when a header is clicked. `setCSV_to_Table` builds a grid of input
 * columns. `setCSV_to_Table_with_Header` builds read-only text columns and takes its headers from
 * the first line. `OnHeaderClick` sorts by rebuilding the whole table: it serialises the rows in
 * sorted order and feeds the result back through `setCSV_to_Table_with_Header`. `line_count` is
 * set by the loaders and read by `getTable_to_CSV`, so export reproduces the padded row count of
 * the last load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class xSheet : MonoBehaviour {

	private int line_count;
	/// <summary>
	/// Twenty spaces fill any cell that has no source text.
	/// </summary>
	public const string size_string = "                    ";


	public class SortBase {
		public int idx;
		public string name;
	}

	Table table;


	public bool bInput_Available = false;
	public System.Action<Datum,Column> onSelected;

	public void Reset()
	{
		if( table == null )
		{
			table = GetComponent<Table>();
		}
		table.ResetTable();
		table.AddInputColumn( OnInputFieldChange );
		table.Initialize( OnTableSelected );
	}
	/// <summary>
	/// Takes the column count from the first data row, so the table must hold at least one row.
	/// Rows past `table.data` up to `line_count` are written as padding cells.
	/// </summary>
	public string getTable_to_CSV()
	{
		string str = string.Empty;
		int w = table.data[0].elements.Count;
		for( int y = 0; y < line_count; y++ )
		{
			for( int x = 0; x < w; x++ )
			{
				if( y < table.data.Count )
				{
					str += (x == 0? string.Empty: ",") + table.data[y].elements[x].value;
				}
				else
				{
					str += (x == 0? string.Empty: ",") + size_string;
				}
			}
			// Every line but the last, padding rows included, ends with a newline.
			if( y < line_count - 1 )
			{
				str += "\n";
			}
		}
		return str;
	}
	public void setCSV_to_Table( string str = "" )
	{
		string[] lines = str.Split('\n');
		bool bfirst = false;
		line_count = lines.Length;
		// The grid always has at least 27 rows; missing rows become padding-only rows.
		if( line_count < 27 )line_count = 27;
		int col = 1;
		for( int y = 0; y < line_count; y++ )
		{
			string[] atom = null;
			if( y < lines.Length && lines[y].Trim().Length > 0 )
			{
				atom = lines[y].Split(',');
			}
			// The first line, even when blank, sets the column layout once, and every later row
			// uses the same width.
			if( !bfirst )
			{
				bfirst = true;
				if( table == null )
				{
					table = GetComponent<Table>();
				}
				table.ResetTable();
				col = (atom == null? 0: atom.Length);
				// At least 12 columns are created, so a 3-field first line still yields 12
				// columns, the last 9 padded.
				if( col < 12 )col = 12;
				for( int x = 0; x < col; x++ )
				{
					table.AddInputColumn( OnInputFieldChange );
				}
				table.Initialize( OnTableSelected );
			}
			// Each row is named by its line index, and the first line is stored as a data row too.
			Datum d = Datum.Body(y.ToString());

			for( int x = 0; x < col; x++ )
			{
				if( atom == null )
				{
					d.elements.Add(size_string);
				}
				else
				{
					if( x < atom.Length )
					{
						d.elements.Add(atom[x]);
					}
					else
					{
						d.elements.Add(size_string);
					}
				}
			}
			table.data.Add(d);
		}

		table.StartRenderEngine();
	}
	/// <summary>
	/// Unlike `setCSV_to_Table`, the first line becomes the column headers and is not stored as
	/// data. The column count is exactly that line's field count, with no minimum.
	/// </summary>
	public void setCSV_to_Table_with_Header( string str = "", bool bHeader = true, char lineSplitter = '\n' )
	{
		string[] lines = str.Split(lineSplitter);
		bool bfirst = false;
		line_count = lines.Length;
		if( line_count < 27 )line_count = 27;
		int col = 1;
		for( int y = 0; y < line_count; y++ )
		{
			string[] atom = null;
			if( y < lines.Length && lines[y].Trim().Length > 0 )
			{
				atom = lines[y].Split(',');
			}
			if( !bfirst )
			{
				bfirst = true;
				if( table == null )
				{
					table = GetComponent<Table>();
				}
				table.ResetTable();
				col = (atom == null? 0: atom.Length);
				for( int x = 0; x < col; x++ )
				{
					// Without a header, columns are labelled 1, 2, 3, and so on.
					table.AddTextColumn( bHeader? atom[x]: (x + 1).ToString() );
				}
				table.Initialize( OnTableSelected, null, false, OnHeaderClick );
			}
			else
			{
				Datum d = Datum.Body(y.ToString());
				
				for( int x = 0; x < col; x++ )
				{
					// Blank lines become all-padding rows, but short lines get empty strings for
					// their missing fields.
					if( atom == null )
					{
						d.elements.Add(size_string);
					}
					else
					{
						if( x < atom.Length )
						{
							d.elements.Add(atom[x]);
						}
						else
						{
							d.elements.Add(string.Empty);
						}
					}
				}
				table.data.Add(d);
			}
		}
		table.StartRenderEngine();
	}

	// Use this for initialization
	void Start () {
		table = GetComponent<Table>();
	}
	
	// Update is called once per frame
	public void Update () {
		// Arrow keys, Tab and Return move the table's selection whenever a table is cached, even
		// if `bInput_Available` is false.
		if( bInput_Available || table != null )
		{
			if( Input.GetKeyDown(KeyCode.Tab) )
			{
				table.MoveSelectionRight();
			}
			else if( Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.DownArrow) )
			{
				table.MoveSelectionDown();
			}
			else if( Input.GetKeyDown(KeyCode.UpArrow) )
			{
				table.MoveSelectionUp();
			}
			else if( Input.GetKeyDown(KeyCode.LeftArrow) )
			{
				table.MoveSelectionLeft();
			}
			else if( Input.GetKeyDown(KeyCode.RightArrow) )
			{
				table.MoveSelectionRight();
			}

		}
	}


	/// <summary>
	/// Forwards a selection to `onSelected` only when the row actually has a non-null element at
	/// the column's index.
	/// </summary>
	private void OnTableSelected(Datum datum, Column column) {

		if( datum != null && datum.elements != null && column != null && datum.elements.Count > column.idx && datum.elements[column.idx] != null &&  onSelected != null) 
		{
			onSelected(datum,column);
		}
	}

	private void OnInputFieldChange(Datum d, Column c, string oldVal, string newVal) {

	}
	/// <summary>
	/// The sort direction lives in the header text itself: a trailing space marks the last sort as
	/// descending. Clicking a plain "Age" sorts descending and renames it "Age ". Clicking "Age "
	/// sorts ascending and strips the space. The changed header survives because the rebuilt text
	/// carries it into the new columns.
	/// </summary>
	private void OnHeaderClick(Column column, UnityEngine.EventSystems.PointerEventData e)
	{
		int col = 0;
		bool isAscending = false;
		for( int i = 0; i < table.columns.Count; i++ )
		{
			if( column == table.columns[i] )
			{
				col = i;
				if( column.headerValue.EndsWith(" ") )
				{
					isAscending = true;
					column.headerValue = column.headerValue.Substring(0,column.headerValue.Length-1);
				}
				else
				{
					isAscending = false;
					column.headerValue = column.headerValue + " ";
				}
			}
			else
			{
				// Clears the header icon on every column other than the clicked one.
				table.columns[i].headerIcon = null;
			}
		}
		List<SortBase> rows = new List<SortBase>();
		for( int i = 0; i < table.data.Count; i++ )
		{
			SortBase row = new SortBase();
			row.idx = i;
			row.name = table.data[i].elements[col].value.Trim();
			rows.Add(row);
		}
		// The column sorts numerically only if every non-empty trimmed value parses as an int; a
		// single non-integer switches the whole column to string comparison.
		int temp = 0;
		bool bNumeric = true;
		for( int i = 0; i < table.data.Count; i++ )
		{
			if( rows[i].name.Length < 1 )continue;
			if( int.TryParse(rows[i].name,out temp) == false )
			{
				bNumeric = false;
				break;
			}
		}
		rows.Sort(delegate(SortBase p1, SortBase p2)
		{
			if( bNumeric )
			{
				// Empty cells sort after all others in both directions.
				if( p1.name.Length < 1 )return p2.name.Length < 1? 0: 1;
				if( p2.name.Length < 1 )return -1;
				if( isAscending )
					return int.Parse(p1.name).CompareTo(int.Parse(p2.name));
				else
					return int.Parse(p2.name).CompareTo(int.Parse(p1.name));
			}
			else
			{
				if( p1.name.Length < 1 )return p2.name.Length < 1? 0: 1;
				if( p2.name.Length < 1 )return -1;
				if( isAscending )
					return p1.name.CompareTo(p2.name);
				else
					return p2.name.CompareTo(p1.name);
			}
		});

		string str = string.Empty;
		int w = table.data[0].elements.Count;
		for( int x = 0; x < w; x++ )
		{
			str += (x == 0? string.Empty: ",") + table.columns[x].headerValue;
		}
		// A backtick separates rows in the rebuilt text and is passed as the line splitter when
		// reloading.
		str += "`";
		for( int y = 0; y < rows.Count; y++ )
		{
			for( int x = 0; x < w; x++ )
			{
				str += (x == 0? string.Empty: ",") + table.data[rows[y].idx].elements[x].value;
			}
			str += "`";
		}
		// Drops the backtick after the last row.
		str = str.Substring(0,str.Length-1);
		table.data.Clear();

		setCSV_to_Table_with_Header(str,true,'`');
	}


}
