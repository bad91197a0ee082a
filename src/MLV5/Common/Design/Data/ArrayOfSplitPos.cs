/*
 * Holds a serializable collection of SplitPos items; cloning it creates a new collection filled
 * with per-element clones.
 */
using System;


namespace TELRIVIA.MLV5.Common.Design.Data {
	[Serializable]
	public class ArrayOfSplitPos:MLDataCollectionBase<SplitPos> {
		#region ICloneable Members
		public override object Clone() {
			ArrayOfSplitPos arr = new ArrayOfSplitPos();
			foreach(SplitPos obj in this) {
				// A clone that is not a SplitPos becomes null through the as cast.
				arr.Add(obj.Clone() as SplitPos);
			}
			return arr;
		}

		#endregion
	}
}
