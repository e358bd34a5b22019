/*
 * Three area kinds with fixed values 0 to 2, so casts to and from int do not depend on member
 * order.
 */
namespace meldenex.data
{
    public enum AreaType
    {
        StartArea = 0,
        MetropolisArea = 1,
        InfiniteArea = 2
    }
}
