/*
 * A garbage bin: a mission point that the garbage truck takes and hides.
 */
public class Garbage : Point
{
}
