using Godot;
using System;
using System.Collections.Generic;

// Класс для динамического заполнения главного меню
namespace GodotUtils
{
	public partial class MyMenuButton : MenuButton
	{
		readonly Dictionary<string, Action> ItemActions = new(); // Связка названия элемента меню и обработчика
		public override void _Ready()
		{
			base._Ready();
			// Popup ids are the default ones assigned by AddItem, so they are turned back into
			// text to find the action.
			GetPopup().IdPressed += (long id) => // подписываемся на событие
			{
				ItemSelected((int)id);
			};
		}
		public void AddItem(string name, Action action)
		{
			// Names are the keys, so a duplicate name is ignored and never added to the popup.
			if (ItemActions.TryAdd(name, action))
			{
				GetPopup().AddItem(name);
			}
		}
		public void AddSeparator()
		{
			GetPopup().AddSeparator();
		}
		void ItemSelected(int id)
		{
			string item_name = GetPopup().GetItemText(id); // Название элемента
			// Lookup by displayed text; renaming an item in the popup without updating the
			// dictionary would throw.
			ItemActions[item_name]();
		}
		public void Clear()
		{
			GetPopup().Clear();
			ItemActions.Clear();
		}
	}
}
