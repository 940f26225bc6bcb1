/// <summary>
/// Container helpers. Insert first tries to stack the item fully onto any occupied slot, then
/// offers it to every empty slot in index order. It returns null once it is placed, or the item if
/// it is not.
/// </summary>
public static class IContainerExtensionMethods {
	public static IItem Insert(this IContainer @this, IItem item){
		for (var i = 0; i < @this.Capacity (); i++) {
			var itemAt = @this.ItemAt (i);
			if (itemAt != null && itemAt.Stack (item) == StackResult.All) {
				return null;
			}
		}
		for (var i = 0; i < @this.Capacity (); i++) {
			var itemAt = @this.ItemAt (i);
			// Occupied slots are skipped here. An empty slot normally returns null, but a filtered
			// slot can refuse and return the item, so the scan moves on.
			if (itemAt == null) {
				var insertResult = @this.InsertAt( item, i );
				if(insertResult == null){
					return null;
				}
			}
		}
		return item;
	}

	public static IItem RemoveAt(this IContainer @this, int index, int count){
		var itemAt = @this.ItemAt (index);
		
		// Same rule as Container's own overload, which takes precedence on Container instances.
		if (count >= itemAt.StackCount) {
			return @this.RemoveAt (index);
		}

		return itemAt.Split( count );
	}
}
