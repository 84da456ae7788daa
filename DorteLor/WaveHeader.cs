/*
 * Empty class whose only member is a constructor that does nothing.
 */
namespace DorteLor
{
    public class WaveHeader
    {
        public WaveHeader()
        {
            
        }
    }
}
