///CreaturesLayer.cs
using Godot;
using System;
using System.Collections.Generic;
using MechanicaMundi;
using HexTerra;
using Utils;
using GodotUtils;
using OmResources;

namespace ImagoMundi
{
	public partial class CreaturesLayer : Node2D
	{
		Terra Terra;
		Cartograph Cartograph;

		/// <summary>
		/// Holds one Sprite2D child per zone. Icons are created the first time a zone is seen and
		/// are reused on later updates; this class never removes entries.
		/// </summary>
		readonly Dictionary<AZone, Sprite2D> ZoneIcons = new Dictionary<AZone, Sprite2D>();

		
		/// <summary>
		/// This must be called before UpdateCognita, because UpdateZones reads both Cartograph and
		/// Terra.
		/// </summary>
		public void LoadMundi(Mundi mundi)
		{
			Terra = mundi.Terra;
			Cartograph = mundi.Player.Cartograph;
		}

		public void UpdateCognita()
		{
			UpdateZones();
		}

		/// <summary>
		/// Each zone in CognitaZoneAreas gets its icon centred on the average of its cells.
		/// </summary>
		void UpdateZones()
		{
			foreach(var zoneArea in Cartograph.CognitaZoneAreas)
			{
				AZone zone = zoneArea.Key;
				var cells = zoneArea.Value;

				if(!ZoneIcons.ContainsKey(zone))
				{
					AddZoneIcon(zone);
				}
				// A zone type without a texture gets no icon.
				if(!ZoneIcons.ContainsKey(zone)) continue;

				// calculate scale
				(VecInt2 averageCell, VecInt2 dimensions) = MathUtils.GetCellsArea(cells);

				// sprite
				ZoneIcons[zone].Position = Terra.CellCenter(averageCell).ToGDVec2();
				// Scale follows the smaller side of the zone's extent in cells.
				ZoneIcons[zone].Scale = GFabrica.GetRelativeScaleX(ZoneIcons[zone].Texture, Math.Min(dimensions.X, dimensions.Y));				
			}
		}

		/// <summary>
		/// An icon is added only when a texture is found. Otherwise the zone stays out of
		/// ZoneIcons, and the lookup is tried again on every update.
		/// </summary>
		void AddZoneIcon(AZone zone)
		{
			if(ResPortolan.TryGetZoneTexture(zone.ZoneType, out Texture2D texture))
			{
				Sprite2D icon = new Sprite2D();
				icon.Texture = texture;

				AddChild(icon);
				ZoneIcons.Add(zone, icon);
			}
		}
	} // class
} // namespace
