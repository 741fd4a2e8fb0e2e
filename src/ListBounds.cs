using System.Collections.Generic;
internal static class ListBounds
	{
		/// <summary>
		/// Check if a given index is within the index range in the List.
		/// </summary>
		/// <typeparam name="T">The list type.</typeparam>
		/// <param name="list">The list being operated on.</param>
		/// <param name="index">The index to check.</param>
		/// <returns>True if index is greater than or equal to zero and less than the list's count. Otherwise, false.</returns>
		public static bool IsIndexValid<T>(this List<T> list, int index)
	{
		if (index < 0) return false;

		return index < list.Count;
	}

		/// <summary>
		/// Rotate the list by a given amount.
		/// </summary>
		/// <typeparam name="T">The list type.</typeparam>
		/// <param name="list">The list being operated on.</param>
		/// <param name="rotations">The amount to rotate the list by.</param>
		public static void RotateRight<T>(this List<T> list, int rotations)
	{
		if (list.Count == 0) return;

		// A rotation count above the list size wraps around, so 7 rotations on 5 items become 2. A
		// negative count leaves the list unchanged.
		rotations %= list.Count;

		if (rotations == 0) return;

		for (int iterator = 0; iterator < rotations; ++iterator)
		{
			// Each step moves the last item to the front.
			var temp = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			list.Insert(0, temp);
		}
	}
	}
