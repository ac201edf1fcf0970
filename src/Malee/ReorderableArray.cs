using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Malee
{
	/// <summary>
	/// Serializable array wrapper for use within a ReorderableList.
	/// </summary>
	[Serializable]
	public abstract class ReorderableArray<T>
	{
		/// <summary>
		/// Serialized with the array so the value survives Unity serialization, though nothing
		/// shown here reads it.
		/// </summary>
		[SerializeField]
		private int id;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ReorderableArray() : this(0) { }

		/// <summary>
		/// Creates a list with a blank array of the given type.
		/// </summary>
		/// <param name="length">The length to make the array.</param>
		public ReorderableArray(int length)
		{
			// A negative length throws; zero gives an empty array, matching the field initializer.
			array = new T[length];
		}

		/// <summary>
		/// The underlying array of values.
		/// </summary>
		[SerializeField]
		private T[] array = new T[0];

		/// <summary>
		/// Indexor builders to get and set an item from the blank array.
		/// </summary>
		public T this[int index]
		{
			// Indices are not checked here, so out-of-range access throws from the array.
			get { return array[index]; }
			set { array[index] = value; }
		}

		/// <summary>
		/// The size of the array.
		/// </summary>
		public int Length
		{
			get { return array.Length; }
		}

		/// <summary>
		/// Get the array as it is.
		/// </summary>
		public T[] Array
		{
			// Returns the live backing array, so writes through it change this list, and it is
			// replaced on every Add or Remove.
			get { return array; }
		}

		/// <summary>
		/// Create an item within the array that will hope in last
        /// This is done by creating a temporary array the size of the original + 1.
        /// Than copying over the original array to the new temp, than setting the last item in the temp array with the new value sent and than
        /// setting the original array to the temp array.
		/// </summary>
		/// <param name="value">The value to add at the end of the array.</param>
		public void Add(T value)
		{
		    // Each Add reallocates and copies, so building n items costs O(n²) copies.
		    System.Array.Resize<T>(ref array, array.Length + 1);
            array[array.Length - 1] = value;
		}

		/// <summary>
		/// Remove an item from any point in the array. This currently is only removing the first index of the item from the array.
        /// This is done by checking the array for the index of the item in the given array(so the first item of like type if there are multiple same) 
        /// If the index is found this will start a process of copying two section from one array ot a temp
        /// and then setting the original array to that temp.
		/// </summary>
		/// <param name="value">The value to remove.</param>
		public void Remove(T value)
		{
			// Uses default equality and removes only the first match; a missing value leaves the
			// array unchanged.
			int index = System.Array.IndexOf(array, value);

			if (index >= 0)
			{
				int length = array.Length;
				T[] temp = new T[length - 1];
				// Copies the items before the match, then the tail after it, e.g. length 5 and
				// index 2 keeps 0,1 then 3,4 into a 4-slot array.
				System.Array.Copy(array, temp, index);
				System.Array.Copy(array, index + 1, temp, index, length - (index + 1));
				array = temp;
			}
		}
	}
}
