/// <summary>
/// Map display styles with explicit values 1 to 7, not in declaration order.
/// </summary>
public enum MapTypes
{
    Hybrid = 1,
    Satellite = 4,
    HybridFlyover = 2,
    Standard = 3,
    SatelliteFlyover = 5,
    Terrain = 6,
    Normal = 7
}
