/*
 * Internal contract for objects that take a TickUpdate call with no arguments.
 */
namespace meldenex.control
{
    internal interface ITickable
    {
        void TickUpdate();
    }
}
