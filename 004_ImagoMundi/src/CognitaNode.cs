/*
 * Builds the map of what the player knows by stamping mask sprites into an offscreen SubViewport,
 * reading the rendered frame back as an image and handing the resulting texture to Locus and
 * Portolan. Each pass draws the previous texture as the base, so only newly revealed cells are
 * stamped and knowledge accumulates. A semaphore lets one pass at a time use the shared viewport,
 * base sprite and stamp set. While the focal unit is a fleet, _Process starts a pass whenever it
 * moves far enough.
 */
using Godot;
using HexTerra;
using MechanicaMundi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utils;
using static GodotUtils.VecUtils;

namespace ImagoMundi
{
	public partial class CognitaNode : Node2D
	{
		/// <summary>
		/// Cells already painted into the player texture, so later loads stamp only the difference.
		/// </summary>
		private readonly HashSet<Utils.VecInt2> CurrentPlayerCognitaCells = [];

		private readonly HashSet<Utils.VecInt2> CurrentPlayerHorizonCells = [];

		[Export] private Texture2D cognitaMask;
		[Export] private Texture2D hosizonMask;
		/// <summary>
		/// Set in LoadMundi from sprt_Mask's texture; stamp scales are multiples of it.
		/// </summary>
		private Vector2 sprtMaskBaseScale = Vector2.One;
		private Terra Terra;
		private Player Player;
		private AUnit FocalUnit;
		private Fleet FocalFleet;
		private Locus Locus;
		private Portolan Portolan;
		/// <summary>
		/// Map-sized empty image that seeds both textures before any stamping.
		/// </summary>
		private Image Blank = new();

		private SubViewport VP_cognita;
		private Sprite2D VP_cognita_sprite;
		private Sprite2D sprt_Mask;

		private ImageTexture playerCognitaTexture;
		private ImageTexture padronRealCognitaTexture;
		private HashSet<Sprite2D> maskSprites = [];
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Fleet position at the last movement-triggered pass, compared against in _Process.
		/// </summary>
		System.Numerics.Vector2 LastUpdatePos = System.Numerics.Vector2.Zero;

		public override void _Ready()
		{
			sprt_Mask = GetNode<Sprite2D>("sprt_Mask");
			VP_cognita = GetNode<SubViewport>("VP_cognita");
			VP_cognita_sprite = GetNode<Sprite2D>("VP_cognita/VP_cognita_sprite");

			Hide();
			sprt_Mask.Hide();
		}

		public void ConnectNodes(Portolan portolanImago, Locus locusImago)
		{
			Locus = locusImago;
			Portolan = portolanImago;
		}

		/// <summary>
		/// Needs _Ready for sprt_Mask and ConnectNodes for Locus and Portolan, both used by the
		/// load below.
		/// </summary>
		public async void LoadMundi(Mundi mundi)
		{
			Terra = mundi.Terra;
			Player = mundi.Player;
			sprtMaskBaseScale = sprt_Mask.Texture.GetRelativeScaleXY(1f);
			
			Blank = Image.CreateEmpty(Terra.MapSize.X, Terra.MapSize.Y, false, Image.Format.Rgb8);
			playerCognitaTexture = ImageTexture.CreateFromImage(Blank);
			padronRealCognitaTexture = ImageTexture.CreateFromImage(Blank);
			// The viewport matches the map size, so each read-back image has the same dimensions
			// as Blank.
			VP_cognita.Size = Terra.MapSize.ToGDVec2I();

			await LoadPlayerCognitaAsync();
		}

		public void SetFocalUnit(AUnit focalUnit)
		{
			FocalUnit = focalUnit;
			// Only fleets drive movement updates; any other unit clears FocalFleet and stops them
			// in _Process.
			if (FocalUnit is Fleet f)
				FocalFleet = f;
			else
				FocalFleet = null;
		}

		/// <summary>
		/// Accumulates a separate texture from cognita stamps only, with no horizon, and keeps the
		/// result as the base for the next call.
		/// </summary>
		public async Task<Texture2D> GetPadronRealCognitaTextureAsync(HashSet<VecInt2> newCogCells)
		{
			await _semaphore.WaitAsync();
			try
			{

				// The previous result becomes the base under the new stamps, so earlier cells stay
				// visible.
				VP_cognita_sprite.Texture = padronRealCognitaTexture;
				padronRealCognitaTexture = ImageTexture.CreateFromImage(await GetCognitaImage(newCogCells));
				return padronRealCognitaTexture;

			}
			finally
			{
				_semaphore.Release();
			}
		}

		public async Task LoadPlayerCognitaAsync()
		{
			await _semaphore.WaitAsync();
			try
			{

				// If the cartograph holds {A,B,C} and {A,B} were painted before, newCogCells
				// becomes {C} and the painted set becomes {A,B,C}.
				HashSet<VecInt2> newCogCells = new(Player.Cartograph.CognitaCells);
				newCogCells.ExceptWith(CurrentPlayerCognitaCells);
				CurrentPlayerCognitaCells.UnionWith(newCogCells);


				HashSet<VecInt2> newHorCells = new(Player.Cartograph.HorizonCells);
				newHorCells.ExceptWith(CurrentPlayerHorizonCells);
				CurrentPlayerHorizonCells.UnionWith(newHorCells);

				VP_cognita_sprite.Texture = playerCognitaTexture;
				Image image = await GetCognitaImage(newCogCells, newHorCells);
				playerCognitaTexture = ImageTexture.CreateFromImage(image);

				// Both views receive the same new texture after each pass.
				Locus.UpdateCognita(playerCognitaTexture);
				Portolan.UpdateCognita(playerCognitaTexture);

			}
			finally
			{
				_semaphore.Release();
			}
		}

		public async void UpdateFocalUnitCognitaAsync(Godot.Vector2 pos)
		{
			await _semaphore.WaitAsync();
			try
			{

				VP_cognita_sprite.Texture = playerCognitaTexture;
				
				// Stamps one mask at the fleet's world position, on top of the current player
				// texture.
				Image image = await GetUnitCognitaImage(pos);
				playerCognitaTexture = ImageTexture.CreateFromImage(image);
				
				Locus.UpdateCognita(playerCognitaTexture);
				Portolan.UpdateCognita(playerCognitaTexture);

			}
			finally
			{
				_semaphore.Release();
			}
		}

		private async Task<Image> GetUnitCognitaImage(Vector2 pos)
		{

			Show();
			VP_cognita.RenderTargetUpdateMode = SubViewport.UpdateMode.Always;
			AddMaskSprite(pos, sprtMaskBaseScale * 1.8f);
			// Two frames are awaited so the viewport has rendered the new stamps before the
			// read-back.
			await ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);
			await ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);

			var image = VP_cognita.GetTexture().GetImage();
			// Stamps are removed after the read-back, since their effect now lives in the image.
			ClearPaintSprites();
			VP_cognita.RenderTargetUpdateMode = SubViewport.UpdateMode.WhenParentVisible;
			Hide();

			return image;

		}

		/// <summary>
		/// Horizon cells are drawn with the horizon mask first, then the cognita cells over them.
		/// </summary>
		private async Task<Image> GetCognitaImage(HashSet<VecInt2> cogCells, HashSet<VecInt2> horizonCells = null)
		{

			Show();
			VP_cognita.RenderTargetUpdateMode = SubViewport.UpdateMode.Always;
			// Horizon stamps go first, so cognita stamps added later draw over them where they
			// overlap.
			foreach (VecInt2 coor in horizonCells ?? [])
			{
				AddMaskSprite(coor, sprtMaskBaseScale * 2.4f, true);
			}
			foreach (VecInt2 coor in cogCells)
			{
				AddMaskSprite(coor, sprtMaskBaseScale * 2.4f, false);
			}
			await ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);
			await ToSignal(GetTree(), SceneTree.SignalName.ProcessFrame);

			var image = VP_cognita.GetTexture().GetImage();
			ClearPaintSprites();
			VP_cognita.RenderTargetUpdateMode = SubViewport.UpdateMode.WhenParentVisible;
			Hide();

			return image;

		}

		private void AddMaskSprite(VecInt2 coor, Vector2 scale, bool horizon = false)
		{

			var ran = new Random();
			Sprite2D dupMask = sprt_Mask.Duplicate() as Sprite2D;
			dupMask.Position = Terra.CellCenter(coor).ToGDVec2();
			dupMask.Scale = scale;
			// Each stamp gets a random rotation between 0 and 360 degrees.
			dupMask.RotationDegrees = 360f * (float)ran.NextDouble();
			dupMask.Show();

			if (horizon)
			{
				dupMask.Texture = hosizonMask;
			}
			else
			{
				dupMask.Texture = cognitaMask;
			}
			
			maskSprites.Add(dupMask);
			// Parenting to the base sprite puts the stamp inside the viewport, drawn over the base
			// texture.
			VP_cognita_sprite.AddChild(dupMask);

		}

		private void AddMaskSprite(Vector2 pos, Vector2 scale)
		{

			var ran = new Random();
			Sprite2D dupMask = sprt_Mask.Duplicate() as Sprite2D;
			dupMask.Position = pos;
			dupMask.Scale = scale;
			dupMask.RotationDegrees = 360f * (float)ran.NextDouble();
			dupMask.Show();

			dupMask.Texture = cognitaMask;
			
			maskSprites.Add(dupMask);
			VP_cognita_sprite.AddChild(dupMask);

		}

		private void ClearPaintSprites()
		{
			foreach (Sprite2D sprMask in maskSprites)
			{
				sprMask.QueueFree();
			}
			// QueueFree deletes the sprites at the end of the frame; the set is replaced so the
			// next pass starts empty.
			maskSprites = [];
		}

        public override void _Process(double delta)
        {
			if (FocalFleet is null) return;
			// With CellSize.X = 64 the threshold is 32, so a move of 40 units starts a pass and a
			// move of 20 does not.
			if (System.Numerics.Vector2.Distance(LastUpdatePos, FocalFleet.Position) > (Terra.CellSize.X / 2f))
			{
				LastUpdatePos = FocalFleet.Position;
				// Not awaited; the semaphore makes overlapping calls wait their turn.
				UpdateFocalUnitCognitaAsync(FocalFleet.Position.ToGDVec2());
            }
        }
    }
}
