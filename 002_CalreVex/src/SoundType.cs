/// <summary>
/// Int enum of sound effects and music. Most members count on from the one before, but explicit
/// values leave 16, 25, 38 and 61 unnamed. OpenBoxMusic = 47 restates what follows StoryMusic at
/// 46. Inserting a member anywhere shifts the unpinned values after it, up to the next explicit
/// one. This enum is separate from DoozyUI.SoundType.
/// </summary>
public enum SoundType
{
    None,
    Win,
    Lose,
    ChipSwap,
    ChipFall,
    ChipPop,
    BombBreak,
    CandyWrapBreak,
    RopeBreak,
    CleanerRun,
    AlmondChocolateClear,
    ButtonClick,
    Combo,
    ComfirmPay,
    FruitJuiceFall,
    TeaPotFill1,
    Hammer = 17,
    RainbowBall,
    ResourceFly,
    ResourceReceive,
    RocketFly,
    Match3Music,
    Match3MusicLast3Turn,
    MainMenuMusic,
    BoxBreak = 26,
    IceBreak,
    FlyCoke,
    Decor1,
    Decor2,
    Unlock,
    DoJob,
    AcornBreak,
    WalnutBreak,
    BombGroundBreak,
    HoneyBreak,
    HoneyExpand,
    GummyBallFly = 39,
    TargetFinger,
    HalloweenMainMusic,
    HalloweenMatch3Music,
    HalloweenMatch3Last3Music,
    HalloweenWin,
    HalloweenLose,
    StoryMusic,

    OpenBoxMusic = 47,

    TalkQuestMusic,

    ButterflyAppear,
    ButterflyBreak,

    BombVsBomb,
    BombVsRocket,
    DynamiteBreak,
    TntBreak,

    FireworkFire,
    FireworkExplode,

    SodaCarFill,
    SodaCarFull,
    SodaCarRun,

    DoubleRainbow,
    LevelUp = 62,
    GoldReceive,
    Happy,
}
