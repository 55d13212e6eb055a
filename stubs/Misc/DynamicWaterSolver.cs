// Stand-in for the dynamic-water plugin's solver: a type the water settings name, with no members anyone calls.
namespace IxdaRen.DynamicWaterSystem
{
    public class DynamicWaterSolver
    {
    }
}
