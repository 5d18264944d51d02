using System.Collections.Generic;
using UnityEngine;

namespace ScrollGrid
{
	/// <summary>
	/// The rows' data of a CustomGrid, in display order.
	/// </summary>
	public class GridDataManager
	{
		private List<object> m_DataList = new List<object>();

		public int _TotalDataCount
		{
			get { return m_DataList.Count; }
		}

		public object this[int index]
		{
			get { return m_DataList[index]; }
		}

		public void InsertRange(int index, List<object> datas)
		{
			m_DataList.InsertRange(index, datas);
		}

		public void RemoveRange(int index, int count)
		{
			m_DataList.RemoveRange(index, count);
		}

		public void Clear()
		{
			m_DataList.Clear();
		}
	}

	/// <summary>
	/// A UIGrid whose rows are copies of one content object, one per data item. Each row's
	/// CustomGridFunction receives { row index, data } through SetGridData whenever its data or
	/// place changes. Reaching the ends of the surrounding scroll view calls the callbacks given to
	/// SetLimitOverCallback, which load the next page.
	/// </summary>
	public class CustomGrid : UIGrid
	{
		public GridDataManager _dataManager = null;

		private GameObject m_Content = null;
		private List<GameObject> m_Rows = new List<GameObject>();

		public void Init(List<object> datas, GameObject content)
		{
			for (int i = 0; i < m_Rows.Count; ++i)
			{
				DestroyRow(m_Rows[i]);
			}
			m_Rows.Clear();

			_dataManager = new GridDataManager();
			m_Content = content;

			InsertRange(0, datas);
		}

		public void InsertRange(int index, List<object> datas)
		{
			if (_dataManager == null || m_Content == null || datas == null)
				return;

			_dataManager.InsertRange(index, datas);

			for (int i = 0; i < datas.Count; ++i)
			{
				GameObject row = Object.Instantiate(m_Content) as GameObject;
				row.name = m_Content.name;
				row.transform.parent = transform;
				row.transform.localScale = m_Content.transform.localScale;
				row.SetActive(true);
				m_Rows.Insert(index + i, row);
			}

			RefreshRows(index);
			Reposition();
		}

		public void RemoveRange(int index, int count)
		{
			if (_dataManager == null || count <= 0)
				return;

			_dataManager.RemoveRange(index, count);

			for (int i = index; i < index + count; ++i)
			{
				DestroyRow(m_Rows[i]);
			}
			m_Rows.RemoveRange(index, count);

			RefreshRows(index);
			Reposition();
		}

		public void SetLimitOverCallback(ScrollViewLimitOverChecker.FrontOverCallback frontCallback, ScrollViewLimitOverChecker.RearOverCallback rearCallback)
		{
			UIScrollView scrollView = GetComponentInParent<UIScrollView>();
			if (scrollView == null)
				return;

			ScrollViewLimitOverChecker checker = scrollView.GetComponent<ScrollViewLimitOverChecker>();
			if (checker == null)
				checker = scrollView.gameObject.AddComponent<ScrollViewLimitOverChecker>();

			checker.SetCallback(this, frontCallback, rearCallback);
		}

		/// <summary>
		/// True when the rows run along x (one horizontal line, or vertical lines side by side).
		/// </summary>
		public bool IsHorizontalScroll()
		{
			return (arrangement == Arrangement.Horizontal) == (maxPerLine <= 0);
		}

		/// <summary>
		/// Length of the laid out rows along the scrolling direction.
		/// </summary>
		public float GetContentLength()
		{
			int count = m_Rows.Count;
			int lines = (maxPerLine > 0) ? (count + maxPerLine - 1) / maxPerLine : count;

			return lines * (IsHorizontalScroll() ? cellWidth : cellHeight);
		}

		/// <summary>
		/// Moves the clipping of the surrounding scroll view so that the row of the index sits at
		/// its centre.
		/// </summary>
		public void CenterOnTarget(int index)
		{
			if (index < 0 || index >= m_Rows.Count)
				return;

			UIScrollView scrollView = GetComponentInParent<UIScrollView>();
			if (scrollView == null || scrollView.panel == null)
				return;

			Reposition();

			Vector3 target = scrollView.transform.InverseTransformPoint(m_Rows[index].transform.position);
			Vector4 clip = scrollView.panel.baseClipRegion;
			Vector2 offset = scrollView.panel.clipOffset;

			if (IsHorizontalScroll())
				offset.x = target.x - clip.x;
			else
				offset.y = target.y - clip.y;

			scrollView.panel.clipOffset = offset;
		}

		/// <summary>
		/// The row leaves the grid at once, so the layout no longer counts it while its object
		/// waits for the end of the frame to be destroyed.
		/// </summary>
		private void DestroyRow(GameObject row)
		{
			if (row == null)
				return;

			row.transform.parent = null;
			Object.Destroy(row);
		}

		private void RefreshRows(int fromIndex)
		{
			// Rows are kept last among the children, in data order, for the layout.
			for (int i = 0; i < m_Rows.Count; ++i)
			{
				GameObject row = m_Rows[i];
				if (row == null)
					continue;

				row.name = string.Format("{0}_{1:D4}", m_Content.name, i);
				row.transform.SetAsLastSibling();

				if (i < fromIndex)
					continue;

				CustomGridFunction function = row.GetComponent<CustomGridFunction>();
				if (function != null)
					function.SetGridData(new object[] { i, _dataManager[i] });
			}
		}
	}
}
