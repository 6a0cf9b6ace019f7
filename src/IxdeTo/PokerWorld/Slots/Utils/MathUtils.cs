/*
 * Adds b to a, then steps by c toward 0..c-1; a=4, b=3, c=5 gives 2.
 */
namespace IxdeTo.PokerWorld.Slots.Utils
{
	public class MathUtils
	{
		public static int Repeat(int a, int b, int c)
		{
			a += b;
			if (b > 0)
			{
				while (a >= c)
				{
					a -= c;
				}
			}
			else
			{
				while (a < 0)
				{
					a += c;
				}
			}
			return a;
		}
	}
}
