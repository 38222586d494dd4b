/*
 * Tests whether two doubles are exactly equal or differ by less than 1.53E-06 in either direction.
 */
namespace Xceed.Utils.Math
{
  internal static class DoubleUtil
  {
    public static bool AreClose( double value1, double value2 )
    {
      if( value1 == value2 )
      {
        return true;
      }

      double difference = value1 - value2;
      return ( ( difference < 1.53E-06 ) && ( difference > -1.53E-06 ) );
    }
  }
}
