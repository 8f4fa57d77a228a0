/*
 * Shows a map texture through a shader: _Ready caches the ShaderMaterial, and the other methods
 * then set its cognita texture, its loxo scale, offset and brightness from a Mundi, and a cognita
 * display toggle.
 */
using Godot;
using MechanicaMundi;
using GodotUtils;

namespace ImagoMundi;

public partial class PortolanMap : Sprite2D
{
	ShaderMaterial portolanMat;

	public override void _Ready()
	{
		// The cast throws if Material is not a ShaderMaterial, and the other methods need this
		// field set, so they must run after _Ready.
		portolanMat = (ShaderMaterial)Material;
	}

	public void UpdateCognitaTexture(Texture2D cognitaTex)
	{
		portolanMat.SetShaderParameter("cognita", cognitaTex);
	}

	public void LoadMundi(Texture2D tex, Mundi mundi)
	{
		Texture = tex;
		var loxoScale = mundi.GetData().PadronRealData.LoxoScale;
		var loxoOffset = mundi.GetData().PadronRealData.LoxoOffset.ToGDVec2();
		var loxoBrightness = mundi.GetData().PadronRealData.LoxoBrightness;
		
		portolanMat.SetShaderParameter("loxo_scale", loxoScale);
		portolanMat.SetShaderParameter("loxo_offset", loxoOffset);
		portolanMat.SetShaderParameter("loxo_brightness", loxoBrightness);
	}

	public void TestShowCognita(bool show)
	{
		portolanMat.SetShaderParameter("show_cognita", show);
	}
}
