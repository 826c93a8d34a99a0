/*
 * A tab from the categories response, compared by value. Two tabs are equal when their ids lists
 * match element by element in order and their names match, which lets an equal copy find the same
 * dictionary entry.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace VRPlayer.DataModels {

	/// <summary>
	/// 标签类
	/// </summary>
	[Serializable]
	public class TabCategory {
		public List<string> ids;
		public string category_name;

		protected bool Equals(TabCategory other) {
			return (ids == null ? other.ids == null : other.ids != null && ids.SequenceEqual(other.ids)) && string.Equals(category_name, other.category_name);
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != GetType()) {
				return false;
			}
			return Equals((TabCategory)obj);
		}

		public override int GetHashCode() {
			unchecked {
				// The ids are hashed as one comma-joined string. ["1","2"] and ["1,2"] therefore
				// share a hash, but Equals still tells them apart. Changing ids after a tab is
				// used as a key breaks lookup.
				return ((ids != null ? string.Join(",", ids).GetHashCode() : 0) * 397) ^ (category_name != null ? category_name.GetHashCode() : 0);
			}
		}
	}
}
