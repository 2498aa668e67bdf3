/*
 * Box-break effects paired per color, the Lvl1 name before the plain one, numbered 0 to 13 in
 * order.
 */
namespace CalreVex
{
    public enum BoxBreakEffectType : byte
    {
        BoxDieLvl1,
        BoxDie,        
        BlueBoxDieLvl1,
        BlueBoxDie,
        GreenBoxDieLvl1,
        GreenBoxDie,
        PinkBoxDieLvl1,
        PinkBoxDie,
        PurpleBoxDieLvl1,
        PurpleBoxDie,
        RedBoxDieLvl1,
        RedBoxDie,
        YellowBoxDieLvl1,
        YellowBoxDie,
    }
}
