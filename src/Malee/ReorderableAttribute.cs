using UnityEngine;

namespace Malee
{
	/// <summary>
	/// PropertyAttribute providing necessary flags for altering the visibility and behaviour of a ReorderableList when used as a property drawer
	/// </summary>
	public class ReorderableAttribute : PropertyAttribute
	{
		/// <summary>
		/// These flags only tell the list drawer what to show; the attribute itself enforces
		/// nothing.
		/// </summary>
		public bool		add;			//< should the list display an add button
		public bool		remove;			//< should the list display an remove button
		public bool		draggable;		//< can elements be dragged within and out of the inspector

		/// <summary>
		/// Null leaves item names unset; the one-argument constructor passes it through with add,
		/// remove and drag all enabled.
		/// </summary>
		public string	headerNameProperty; // < Used to get a item(REQUIRED) and properly call the object Header call back.

		/// <summary>
		/// Default constructor with the ability to create and remove items.
		/// </summary>
		public ReorderableAttribute() : this(null) {}

		/// <summary>
		/// Created a list with just a header with the designation that is given it.
		/// </summary>
		/// <param name="headerNameProperty">
		/// The field that the list should get its item names from.
		/// </param>
		public ReorderableAttribute(string headerNameProperty) : this(true, true, true, headerNameProperty) {}

		/// <summary>
		/// Constructor for choose
		/// </summary>
		/// <param name="add">Determines if the user can add an item to the list.</param>
		/// <param name="remove">Determines if the user can remove an item from the list.</param>
		/// <param name="draggable">Should the user be able to drag and change order for the list.</param>
        /// <param name="headerNameProperty">
		/// The field that the list should get its item names from.
		/// </param>
		public ReorderableAttribute(bool add, bool remove, bool draggable, string headerNameProperty = null)
		{
			this.add = add;
			this.remove = remove;
			this.draggable = draggable;
            this.headerNameProperty = headerNameProperty;
		}
	}
}
