/*
 * Deep-copies a collection of check-table rows: Clone builds a new collection and adds a clone of
 * each item in order.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
	[Serializable()]
	public class ArrayOfDataRow : MLDataCollectionBase<ArrayOfCheckTableDataItem>
	{
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ArrayOfDataRow clone = new ArrayOfDataRow();
			foreach (ArrayOfCheckTableDataItem item in this)
			{
				clone.Add(item.Clone() as ArrayOfCheckTableDataItem);
			}

			return clone;
		}
	}

}
