/*
 * Stand-in for the Vectrosity line-drawing library: a line draws nothing here; Destroy drops it.
 * Not the library.
 */
namespace Vectrosity
{
	public class VectorLine
	{
		public static void Destroy(ref VectorLine line) { line = null; }
	}
}
