// Stand-in for the ReuseScroller list library (BaseController<T> / BaseCell<T>): binds every item of CellData to a
// cell cloned from a row template; ScrollToStart/ScrollToEnd stand for the player scrolling past either end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ReuseScroller
{
	public abstract class BaseCell<T> : MonoBehaviour
	{
		public abstract void UpdateContent(T item);
	}

	public abstract class BaseController<T> : MonoBehaviour
	{
		// The row template (a scene child or a prefab); it stays hidden, its clones are the cells under this object.
		[SerializeField]
		protected GameObject cellPrefab;

		List<T> cellData;
		readonly List<BaseCell<T>> cells = new List<BaseCell<T>>();

		// Kept by reference: the owner may add items to the same list and call UpdateData.
		protected List<T> CellData
		{
			get { return cellData; }
			set
			{
				cellData = value;
				UpdateData();
			}
		}

		protected virtual void Start()
		{
			UpdateData();
		}

		// Binds item i to cell i, making cells as needed and hiding the cells left over.
		protected void UpdateData()
		{
			int count = cellData == null ? 0 : cellData.Count;
			while (cells.Count < count)
				cells.Add(CreateCell());
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i].gameObject.SetActive(i < count);
				if (i < count)
					cells[i].UpdateContent(cellData[i]);
			}
		}

		BaseCell<T> CreateCell()
		{
			// Added while the template is still shown, so that the engine fills the new cell's fields (its texts and
			// images) before the template is hidden and cloned.
			if (cellPrefab.GetComponents<BaseCell<T>>().Length == 0)
				cellPrefab.AddComponent(CellType());
			cellPrefab.SetActive(false);
			GameObject cell = Instantiate(cellPrefab);
			cell.transform.SetParent(transform, false);
			cell.SetActive(true);
			return cell.GetComponent<BaseCell<T>>();
		}

		// A blank template holds no cell yet: it gets the game's cell class for T (e.g. the ranking row).
		Type CellType()
		{
			foreach (Type type in GetType().Assembly.GetTypes())
				if (!type.IsAbstract && typeof(BaseCell<T>).IsAssignableFrom(type))
					return type;
			throw new InvalidOperationException("no cell class for " + typeof(T).Name);
		}

		// Called when the list is scrolled before its first item.
		protected virtual void SetEmptyItemPrev()
		{
		}

		// Called when the list is scrolled past its last item.
		protected virtual void SetEmptyItemNext()
		{
		}

		// Stand-in hook for the host: the player drags the list past its first item.
		public void ScrollToStart()
		{
			SetEmptyItemPrev();
		}

		// Stand-in hook for the host: the player drags the list past its last item.
		public void ScrollToEnd()
		{
			SetEmptyItemNext();
		}
	}
}
