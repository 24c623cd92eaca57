/*
 * Declares an internal class with no state and only a parameterless constructor.
 */
namespace AppDramevex
{
    class Dorsal
    {
        public Dorsal()
        {
        }
    }
}
