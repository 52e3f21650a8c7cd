// Stand-in for the CAD host's Geometry API. GarreBex only imports the namespace and uses none of
// its types, so it holds one empty type to make the namespace exist.
namespace ZwSoft.ZwCAD.Geometry
{
    public struct Point3d
    {
    }
}
