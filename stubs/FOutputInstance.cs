// Stand-in for SubstanceAir.FOutputInstance, the texture runtime's native output type, which can't be had here.
namespace SubstanceAir
{
    internal struct FOutputInstance
    {
    }
}
