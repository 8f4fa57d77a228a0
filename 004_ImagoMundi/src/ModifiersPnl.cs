/*
 * Mirrors the displayable active modifiers of one focal unit as icons in a horizontal row,
 * refreshed on each NewHour call. A dictionary links each modifier to its icon, so updates only
 * add new icons and free removed ones. SetFocalUnit must be called before NewHour.
 */
namespace ImagoMundi;

using Godot;
using MechanicaMundi;
using OmResources;
using System.Collections.Generic;

public partial class ModifiersPnl : MarginContainer
{
	private readonly Dictionary<AModifier, TextureRect> ModIconsDic = [];
	private AUnit _focalUnit;
	private HBoxContainer modifiers_pnl;

	public override void _Ready()
	{
		modifiers_pnl = GetNode<HBoxContainer>("modifiers_pnl");
	}

	public void SetFocalUnit(AUnit unit)
	{
		_focalUnit = unit;
	}

	public void NewHour()
	{
		UpdateModifiers();
	}

	private void UpdateModifiers()
    {
		// Añadir nuevos modificadores
		foreach (var mod in _focalUnit.ActiveModifiers)
		{
			// Modifiers with NeedDisplay false never get an icon and never enter the dictionary.
			if (!ModIconsDic.ContainsKey(mod) && mod.NeedDisplay)
			{
				AddModifier(mod);
			}
		}

		// Eliminar Modificadores
		foreach (var mod in ModIconsDic.Keys)
		{
			if (!_focalUnit.ActiveModifiers.Contains(mod))
			{
				RemoveModifier(mod);
			}
		}
	}

	private void AddModifier(AModifier mod)
	{


		var icon = new TextureRect()
		{
			CustomMinimumSize = new(48, 48),
			StretchMode = TextureRect.StretchModeEnum.KeepAspect,
			Texture = ResUnits.GetModifierIcon(mod.ModifierName),
			TooltipText = mod.Info,
		};

		ModIconsDic.Add(mod, icon);
		modifiers_pnl.AddChild(icon);
	}

	private void RemoveModifier(AModifier mod)
	{
		// QueueFree deletes the icon node at the end of the frame; dropping the entry lets a
		// returning modifier get a fresh icon.
		ModIconsDic[mod].QueueFree();
		ModIconsDic.Remove(mod);
	}
}
