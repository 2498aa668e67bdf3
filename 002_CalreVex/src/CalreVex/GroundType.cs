/*
 * Byte-backed ground kinds under a cell; None is 0 and thus the default.
 */
namespace CalreVex
{
    public enum GroundType : byte
    {
        None = 0,
        TunerGround1,
        TunerGround2,
        Ivy,
        Water,
    }
}
