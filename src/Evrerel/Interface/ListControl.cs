using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A scrolling list of sections, each an optional header and its items, one under the other from the
	/// top. Only the rows that show are made (CreateHeader, CreateItem); a row that scrolls out is destroyed,
	/// or kept for reuse when WillItemDestroy says so, in which case the list hides it. Rows live under
	/// clippingPanel and are laid out in the list's width at their offsets; a drag scrolls them.
	/// </summary>
	public class ListControl : Control
	{
		class Row
		{
			public int section;
			public int index;
			public float top;
			public float space;
			public Control control;
		}

		List<Row> rows;
		float contentHeight;
		float scroll;
		GameObject clip;

		public GameObject clippingPanel
		{
			get
			{
				if (clip == null)
				{
					clip = new GameObject("ClippingPanel");
					clip.transform.parent = transform;
				}
				return clip;
			}
		}

		public virtual int SectionCount()
		{
			return 1;
		}

		public virtual int ItemCount(int section)
		{
			return 0;
		}

		public virtual Control CreateItem(int section, int index)
		{
			return null;
		}

		public virtual Control CreateHeader(int section)
		{
			return null;
		}

		/// True lets the list destroy the row; false keeps it (hidden) for the caller to reuse.
		public virtual bool WillItemDestroy(Control ctrl, int section, int index)
		{
			return true;
		}

		public virtual float GetItemSpace(int section, int index)
		{
			return 0;
		}

		public virtual float GetHeaderSpace(int section)
		{
			return 0;
		}

		public virtual bool IsScrollable()
		{
			return true;
		}

		public virtual void OnItemClick(int section, int index)
		{
		}

		/// The list's size in design units.
		public Vector2 GetSize(bool visible)
		{
			return size;
		}

		/// Recounts the rows and their offsets (index -1 is a section's header).
		public void CalculateOffsets()
		{
			ResetContent();
			rows = new List<Row>();
			contentHeight = 0;
			for (int section = 0; section < SectionCount(); section++)
				for (int index = -1; index < ItemCount(section); index++)
				{
					float space = index < 0 ? GetHeaderSpace(section) : GetItemSpace(section, index);
					rows.Add(new Row { section = section, index = index, top = contentHeight, space = space });
					contentHeight += space;
				}
			ScrollTo(scroll);
		}

		/// Drops every row; the list is built anew from the counts when it is next laid out.
		public void ResetContent()
		{
			if (rows != null)
				foreach (Row row in rows)
					Release(row);
			rows = null;
		}

		public Control GetItem(int section, int index)
		{
			if (rows != null)
				foreach (Row row in rows)
					if (row.section == section && row.index == index)
						return row.control;
			return null;
		}

		/// Scrolls the item (with its header when it is the first of its section) to the top of the list, as far as the content goes.
		public void ScrollToItem(int section, int index, bool animated)
		{
			if (rows == null)
				CalculateOffsets();
			foreach (Row row in rows)
				if (row.section == section && (row.index == index || index == 0 && row.index < 0))
				{
					ScrollTo(row.top);
					return;
				}
		}

		void ScrollTo(float value)
		{
			scroll = IsScrollable() ? Mathf.Clamp(value, 0, Mathf.Max(0, contentHeight - size.y)) : 0;
			if (screenRect.height > 0)
				LayoutRows();
		}

		public override void OnMove(Vector2 pos, Vector2 deltaPos)
		{
			if (rows != null)
				ScrollTo(scroll + deltaPos.y / PixelScale);
		}

		public override void OnLayout()
		{
			if (rows == null)
				CalculateOffsets();
			else
				LayoutRows();
		}

		void LayoutRows()
		{
			float scale = PixelScale;
			foreach (Row row in rows)
			{
				bool shows = row.space > 0 && row.top + row.space > scroll && row.top < scroll + size.y;
				if (!shows)
				{
					Release(row);
					continue;
				}
				if (row.control == null)
				{
					row.control = row.index < 0 ? CreateHeader(row.section) : CreateItem(row.section, row.index);
					if (row.control == null)
						continue;
					row.control.transform.parent = clippingPanel.transform;
					row.control.SetActive(true);
				}
				float top = screenRect.yMax - (row.top - scroll) * scale;
				row.control.LayoutIn(new Rect(screenRect.x, top - row.space * scale, screenRect.width, row.space * scale), this);
			}
		}

		protected override void LayoutChildren()
		{
		}

		void Release(Row row)
		{
			Control control = row.control;
			row.control = null;
			if (control == null)
				return;
			bool destroy = row.index < 0 || WillItemDestroy(control, row.section, row.index);
			control.SetActive(false);
			if (destroy)
				Destroy(control.gameObject);
		}
	}
}
