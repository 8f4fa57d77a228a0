/*
 * Holds a map, a Cognita, fleet polar speeds and the allowed regions; Cognita returns the same
 * object as _cognita.
 */
using HexTerra;

namespace MechanicaMundi;

/// <summary>
/// Settings for Route Algorithm
/// </summary>
public class RouteSettings
{
	private readonly Cognita _cognita;
	public Terra Terra { get; private set; }
	public Cognita Cognita => _cognita;
	public float[] PolarDiagram { get; private set; }
	public float MeanPolarSpeed { get; private set; }

	public List<Regions> AvailableRegions { get; set; }
}
