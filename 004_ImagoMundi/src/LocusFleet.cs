/*
 * Shows one fleet on the local map and turns mouse clicks into sailing orders for it. The fleet
 * sprite's texture is the render of a SubViewport that holds the 3D ship scene, and each frame the
 * sprite and point 0 of the course line are moved to the fleet's position. Init must run after
 * _Ready, because it uses the nodes fetched there; it then subscribes to the fleet's events, and
 * those handlers redraw the course line or the coastal markers. Input, the handlers and _Process
 * all share course_line, whose point 0 follows the fleet and whose point 1 is the mouse target in
 * Course mode, as well as coastalSelection and CoastalTargets.
 */
using Godot;
using Godot.NativeInterop;
using GodotUtils;
using HexTerra;
using ImagoMundi;
using MechanicaMundi;
using OmResources;
using System;
using System.Collections.Generic;
using Utils;
using static MechanicaMundi.AUnit;
using Vector2 = Godot.Vector2;


namespace ImagoMundi
{
	public partial class LocusFleet : Node2D
	{
		Terra Terra;
		Locus Locus;

		SubViewport VP;
		MeshInstance3D ocean;
		ShaderMaterial oceanMat;
		Camera3D camera;
		Line2D course_line;
		Vector3 deltaCameraPos;
		Vector3 deltaOceanPos;

		Fleet Fleet;
		AShip3D Ship3D;

		FleetTrail FleetTrail;

		Sprite2D FleetSprite;
		SprtNextCoastal SprtNextCoastal;
		Node3D shipScene;
		/// <summary>
		/// Maps each duplicated marker sprite to the cell it offers. DisplayCoastals fills it and
		/// CoastalSpritesClear empties it.
		/// </summary>
		Dictionary<SprtNextCoastal, VecInt2> CoastalTargets = new();
		float settingCourseRadius = 5.5f;
		/// <summary>
		/// Starts as a fraction of a cell width; Init multiplies it by cellSizeX, so a 50-unit cell
		/// gives a 10-unit probe distance.
		/// </summary>
		float controlShallowRadius = 0.2f;
		/// <summary>
		/// Set by CheckShallow when the water just ahead is shallow; while it is set, Course-mode
		/// input previews the new line on every event instead of only on clicks.
		/// </summary>
		bool movingFromShallow = false;
		bool coastalSelection = false;
		bool showCourseLine = false;
		/// <summary>
		/// Elapsed time and length in seconds of the fade that follows a course being set.
		/// </summary>
		double timeShowCourseLine = 0;
		double periodShowCourseLine = 2.5;
		public override void _Ready()
		{
			FleetSprite = GetNode<Sprite2D>("FleetSprite");
			VP = GetNode<SubViewport>("FleetSprite/VP");
			ocean = GetNode<MeshInstance3D>("FleetSprite/VP/Vp3DNode/ocean");
			oceanMat = (ShaderMaterial)ocean.GetSurfaceOverrideMaterial(0);
			FleetTrail = GetNode<FleetTrail>("FleetSprite/FleetTrail");
			shipScene = GetNode<Node3D>("FleetSprite/VP/Vp3DNode");
			camera = GetNode<Camera3D>("FleetSprite/VP/Vp3DNode/camera");
			course_line = GetNode<Line2D>("course_line");
			deltaCameraPos = camera.Position;
			deltaOceanPos = ocean.Position;
			// Draws the texture a quarter of the viewport height above the node's position.
			FleetSprite.Offset = new Vector2(0, -VP.Size.Y / 4);
			ZIndex = 3;
			SprtNextCoastal = GetNode<SprtNextCoastal>("SprtNextCoastal");
			SprtNextCoastal.Scale = GFabrica.GetRelativeScaleX(SprtNextCoastal.Texture, 0.1f);
			course_line.Hide();
		}
		public void Init( Terra terra, ImagoMundi imagoMundi, Fleet fleet, AShip3D ship3D, float cellSizeX)
		{
			Terra = terra;
			Locus = imagoMundi.Locus; 
			Fleet = fleet;
			FleetSprite.Position = fleet.Position.ToGDVec2();
			Ship3D = ship3D;
			Ship3D.SetStartCourse(Fleet.Course);
			shipScene.AddChild(Ship3D);
			// The sprite shows the live viewport render, so the 3D ship appears as a 2D image.
			FleetSprite.Texture = VP.GetTexture();
			controlShallowRadius *= cellSizeX; 
			settingCourseRadius = 3.5f * Terra.CellSize.X;
			fleet.OnSetSails += SgnlSetSails;
			fleet.OnNewCell += SgnlNewCell;
			fleet.OnSailingModeChanged += SgnlSailingModeChanged;
			fleet.OnSelectNextCoastal += targets => SgnlSelectNextCoastal(targets);
			fleet.OnRouteChanged += SgnlRouteChanged;
			fleet.OnAutopilotTargetPointReached += SgnlAutopilotTargetPointReached;
			// Applies the fleet's current sail state now, without waiting for the first OnSetSails
			// event.
			SgnlSetSails();
			// Runs last because it reads Terra and Fleet, which are assigned above.
			UpdateGameSettings();
		}
		/// <summary>
		/// A new course also unpauses the local view and re-enables play.
		/// </summary>
		private void SetCourse(float course) 
		{
			Fleet.SetCourse(course);
			Locus.SetPause(false);
			Locus.PlayDisable(false);
		}
		public void UpdateGameSettings()
		{
			float scale = Gl.GameSettings.LocusFleetScale; 
			// Sizes the sprite so that the viewport's height covers CellSize.X * scale world
			// units; a 64-unit cell, scale 2 and a 512-pixel viewport give s = 0.25, a sprite 128
			// units tall.
			float s = Terra.CellSize.X * scale / VP.Size.Y;
			FleetSprite.Scale = new Vector2(s, s); 
			FleetTrail.InitLocusFleet(FleetSprite, Fleet, scale);
		}
		private void SgnlSelectNextCoastal(List<VecInt2> targets)
		{
			ClearCourseLine();
			coastalSelection = true;
			DisplayCoastals(targets);
		}
		public void SgnlNewCell()
		{
		}
		private void DisplayCoastals(List<VecInt2> targets)
		{
			// Each target gets its own copy of the template marker, placed at the cell centre and
			// turned along the bearing from the fleet to that cell.
			foreach (VecInt2 t in targets)
			{
				SprtNextCoastal nextCoastal = (SprtNextCoastal)SprtNextCoastal.Duplicate();
				nextCoastal.Show();
				nextCoastal.Position = Terra.CellCenter(t).ToGDVec2();
				nextCoastal.RotationDegrees = Compass.CourseFromVector(Terra.CellCenter(t) - Fleet.Position);
				AddChild(nextCoastal);
				CoastalTargets.Add(nextCoastal, t);
			}
		}
		private void CoastalSpritesClear()
		{
			foreach(SprtNextCoastal s in CoastalTargets.Keys)
			{
				s.QueueFree();
			}	
			CoastalTargets.Clear();
			coastalSelection = false;
		}
		/// <summary>
		/// Probes the water 1.5 probe radii from the fleet toward the mouse; depth under 0.2 tints
		/// the line red and refuses the course. The probe is farther out and the threshold higher
		/// than in CheckShallow.
		/// </summary>
		private bool CheckCourseFromShallow(Vector2 mousePos)
		{
			Vector2 dir = (mousePos - FleetSprite.Position);
			Vector2 inRangePos = FleetSprite.Position + 1.5f * controlShallowRadius * dir.Normalized();
			if (Locus.GetDepth( inRangePos ) < 0.2f)
			{
				course_line.Modulate = Colors.Red;
				return false;
			}
			else
			{
				course_line.Modulate = Colors.White;
				return true;
			}
		}
		private void CheckShallow()
		{ 
			// Open ocean never triggers the shallow check.
			if ( Fleet.SailingArea == SailingAreas.Ocean ) return;
			Vector2 dir = Compass.VectorFromCourse(Fleet.Course).ToGDVec2();
			Vector2 posFront = FleetSprite.Position + controlShallowRadius * dir;
			if ( Locus.GetDepth(posFront) < 0.1f ) 
			{
				// Locus.FleetOnShallow fires once when the fleet enters shallow water, not every
				// frame; the flag clears once the water ahead is 0.1 deep or more.
				if ( !movingFromShallow )
				{
					movingFromShallow = true;
					Locus.FleetOnShallow();
				}
			}
			else
			{
				movingFromShallow = false;
			}
		}
		public void SgnlSetSails()
		{
			Ship3D.SetSails();
		}
		public void SgnlSailingModeChanged(Object sender, Fleet.SailingModeChangedEventArgs e)
		{
			// Every mode change first hides the line and removes any coastal markers.
			course_line.Hide();
			CoastalSpritesClear();
			if (Fleet.SailingMode == SailingModes.Course)
			{
				ClearCourseLine();
				// Leaves two points, both at the fleet, so input can move point 1.
				course_line.AddPoint(FleetSprite.Position);
			}
			else if (Fleet.SailingMode == SailingModes.InRoute)
			{
				course_line.Show();
				// Cancels a running fade; DisplayRoute shows the line again.
				StopShowCourseLine(); 
				DisplayRoute();
			}
			else if (Fleet.SailingMode == SailingModes.CoastalSailing)
			{
				course_line.Show();
				StopShowCourseLine();
				DisplayCoastalSailing(); 
			}
		}
		public void SgnlRouteChanged()
		{
		}
		private void ClearCourseLine()
		{
			course_line.ClearPoints();
			course_line.AddPoint(FleetSprite.Position);
			course_line.Hide();
		}
		/// <summary>
		/// Draws the route from the fleet through waypoint centres, but stops at the first waypoint
		/// outside LocusRange + 1 cells of the fleet, even if later waypoints come back into range.
		/// </summary>
		private void DisplayRoute()
		{ 
			course_line.Show();
			course_line.Modulate = Colors.LightSkyBlue;
			course_line.ClearPoints();
			List<Godot.Vector2> vectors = new();
			vectors.Add(FleetSprite.Position);
			HashSet<VecInt2> routedCells =  Terra.CellsInRange(Fleet.Coor, Gl.GameSettings.LocusRange + 1);
			if(!Fleet.Route.IsEmpty)
			{ 
				List<WayPoint> route = Fleet.Route.GetSectorPoints();
				for (int r = 0; r < route.Count; r++)
				{
					if (!routedCells.Contains(route[r].Coor)) break;
					vectors.Add(Terra.CellCenter(route[r].Coor).ToGDVec2());
				}
			}
			// An empty route still leaves the fleet's own point, which every frame moves.
			course_line.Points = GetSmoothPath(vectors.ToArray());
		}
		private void DisplayCoastalSailing()
		{
			// While markers are offered, the line stays hidden.
			if(coastalSelection) return;
			course_line.Show();
			course_line.ClearPoints();
			List<Godot.Vector2> vectors = new();
			vectors.Add(FleetSprite.Position);
			// Fleet, current target, then the following target if there is one.
			vectors.Add(Terra.CellCenter(Fleet.GetCoastalTargetCell()).ToGDVec2());
			VecInt2 nextTargetCell = Fleet.GetNextCoastalTargetCell();
			if (nextTargetCell != VecInt2.None) vectors.Add(Terra.CellCenter(nextTargetCell).ToGDVec2());
			course_line.Modulate = Colors.LightGreen;
			course_line.Points = GetSmoothPath(vectors.ToArray());
		}
		/// <summary>
		/// Replaces each interior point with a rounded corner: arcStart, pointsPerCorner curve
		/// samples, and arcEnd. n centres give 2 + (n - 2) * (pointsPerCorner + 2) points, so 3
		/// centres with the defaults give 12.
		/// </summary>
		public Godot.Vector2[] GetSmoothPath(
			Godot.Vector2[] centers,
			float smoothRadius = 2f,
			int pointsPerCorner = 8)
		{
			if (centers.Length < 2)
				return centers;

			List<Godot.Vector2> result = new();
			result.Add(centers[0]);

			for (int i = 1; i < centers.Length - 1; i++)
			{
				Godot.Vector2 prev = centers[i - 1];
				Godot.Vector2 curr = centers[i];
				Godot.Vector2 next = centers[i + 1];

				Godot.Vector2 toCurrD = (curr - prev).Normalized();
				Godot.Vector2 toNextD = (next - curr).Normalized();

				// Начало и конец скругления
				Godot.Vector2 arcStart = curr - toCurrD * smoothRadius;
				Godot.Vector2 arcEnd = curr + toNextD * smoothRadius;
				result.Add(arcStart);

				// Квадратичная Безье: arcStart → (куда input) → arcEnd
				// Чем ближе control к curr, тем острее поворот
				for (int s = 1; s <= pointsPerCorner; s++)
				{
					// t runs from 1/9 to 8/9 with the defaults, because arcStart and arcEnd are
					// added separately; t = 0.5 yields 0.25 arcStart + 0.5 curr + 0.25 arcEnd.
					float t = (float)s / (pointsPerCorner + 1);
					Godot.Vector2 a = arcStart.Lerp(curr, t);
					Godot.Vector2 b = curr.Lerp(arcEnd, t);
					result.Add(a.Lerp(b, t));
				}

				result.Add(arcEnd);
			}

			result.Add(centers[^1]);
			return result.ToArray();
		}

		/// <summary>
		/// Redraws the line after a waypoint is reached; in any other mode the line stays as it is.
		/// </summary>
		public void SgnlAutopilotTargetPointReached()
		{
			if(Fleet.SailingMode == SailingModes.InRoute)
			{ 
				DisplayRoute();
				return;
			}
			if (Fleet.SailingMode == SailingModes.CoastalSailing)
			{ 
				DisplayCoastalSailing(); 
				return;
			}
		}
		public System.Numerics.Vector2 GetFleetPosition() { return Fleet.Position; }
		public float GetSpeed() { return Fleet.Speed; }
		public override void _UnhandledInput(InputEvent @event)
		{ 
			// Ignores input while the local view is hidden.
			if (!Locus.Visible) return;
			Vector2 mousePos = GetGlobalMousePosition();
			if(coastalSelection)
			{ 
				SprtNextCoastal selected;
				// Hovering a marker consumes the event, and a left click on it picks that cell;
				// with no marker hovered, the event does nothing.
				if (TrySelectSprite(mousePos, CoastalTargets, out selected))
				{ 
					if(MouseInp.LeftClick(@event)) NextCoastalSelected(selected);
					return;
				} 
			}
			else if(Fleet.SailingMode == SailingModes.Course)
			{
				if (movingFromShallow)
				{ 
					course_line.Show();
					// Point 1 must already exist. The Course branch of SgnlSailingModeChanged
					// leaves exactly two points: one from ClearCourseLine and one from AddPoint.
					course_line.SetPointPosition(1, mousePos);
					if (CheckCourseFromShallow(mousePos) && MouseInp.LeftClick(@event))
					{
						Godot.Vector2 dir = course_line.Points[1] - course_line.Points[0];
						// Converts the signed angle from screen-up into degrees, in the range -180
						// to 180.
						SetCourse(Godot.Vector2.Up.AngleTo(dir) / MathF.PI * 180f);
						StartShowCourseLine();
					}
				}
				else if (MouseInp.LeftClick(@event))
				{ 
					course_line.SetPointPosition(1, mousePos);
					System.Numerics.Vector2 dir = (course_line.Points[1] - course_line.Points[0]).FromGDVec2();
					SetCourse(Compass.CourseFromVector(dir)); 
					StartShowCourseLine();
				} 
			}
		}
		/// <summary>
		/// The first hovered sprite in dictionary order wins; all the others are reset to white.
		/// </summary>
		private bool TrySelectSprite(Vector2 mousePos, Dictionary<SprtNextCoastal, VecInt2> sprites, out SprtNextCoastal? selected)
		{ 
			selected = null;
			foreach(var el in sprites.Keys)
			{ 
				// Every sprite is reset to white; the first hovered one is tinted.
				el.Modulate = Colors.White;
				if (selected == null && el.IsHover)
				{ 
					selected = el; 
					selected.Modulate = Colors.Wheat;
				}
			}
			return selected != null;
		}
		private void NextCoastalSelected( SprtNextCoastal selected_sprt )
		{
			// A sprite not in CoastalTargets is ignored.
			if(CoastalTargets.TryGetValue(selected_sprt, out VecInt2 target) )
			{
				CoastalSpritesClear();
				Fleet.NextCoastalSelected(target);
				Locus.NextCoastalSelected();
				coastalSelection = false;	
			}
		}
		/// <summary>
		/// The fade starts fully opaque and restarts from zero on every new course.
		/// </summary>
		private void StartShowCourseLine()
		{
			course_line.Show();
			course_line.Modulate = Colors.White;
			timeShowCourseLine = 0;
			showCourseLine = true;
		}
		private void StopShowCourseLine()
		{ 
			course_line.Hide();
			showCourseLine = false;
			course_line.Modulate = Colors.White;
		}
		public override void _Process(double delta)
		{
			// Until Init assigns the ship, nothing is moved.
			if (Ship3D != null) UpdatePosition(Fleet.Position.ToGDVec2());
			if (showCourseLine)
			{ 
				timeShowCourseLine += delta;
				double alpha = (periodShowCourseLine - timeShowCourseLine) / periodShowCourseLine;
				// Squaring the remaining fraction makes the fade fast at first; halfway through,
				// the fraction 0.5 gives alpha 0.25.
				course_line.Modulate = new Color(1, 1, 1, (float)(alpha*alpha));
				if (timeShowCourseLine > periodShowCourseLine) StopShowCourseLine();
			}
		}
		/// <summary>
		/// Keeps point 0 of the line attached to the fleet; shallow checks run only while steering
		/// by course.
		/// </summary>
		private void UpdatePosition(Vector2 pos)
		{
			FleetSprite.Position = pos;
			course_line.SetPointPosition(0, pos);
			if (Fleet.SailingMode == SailingModes.Course) CheckShallow();

		}
	}
}
