/*
 * Enumerations shared by the game's data, display and saving code. Only LevelEnvironment and
 * SpecialSkin give explicit values; the rest number from 0 in declaration order.
 */
using System;

/// <summary>
/// Several powers have numbered variants, such as ExtraJump, ExtraJump2 and ExtraJump3. Inserting a
/// value mid-list shifts the number of every later one.
/// </summary>
public enum PowerType
{
    ExtraJump,
    ExtraJump2,
    ExtraJump3,
    SpeedBoost,
    SpeedBoost2,
    Shield,
    Shield2,
    Jelly,
    Jelly2,
    Jelly3,
    SpiderWeb,
    SpiderWeb2,
    SpiderWeb3,
    Poo,
    Poo2,
    Poo3,
    Mine,
    Mine2,
    Mine3,
    Bomb,
    Bomb2,
    Fireball,
    Fireball2,
    Fireball3,
    Slime,
    Slime2,
    Slime3,
    MiniThunder,
    MiniThunder2,
    Thunder,
    HotChili,
    Invincibility,
    SuperSaiyan,
    DarkSide,
    BombLauncher,
    LaserRing,
    LaserRing2,
    Resurection
}

public enum Rarity
{
    Common,
    Rare,
    Legendary
}

/// <summary>
/// Flags: an obstacle lists every environment it may appear in.
/// </summary>
[Flags]
public enum LevelEnvironment
{
    /// <summary>
    /// NONE is 0, so a HasFlag check against it is always true; Underwater | Forest gives 3.
    /// </summary>
    NONE = 0,
    Underwater = 1,
    Forest = 2
}

public enum BlurMode
{
    NoBlur,
    Normal,
    Desaturate,
    Dark
}

public enum BlurType
{
    StandardGauss,
    SgxGauss
}

public enum MuteType
{
    Music,
    SFX
}

public enum FadeMode
{
    In,
    Out
}

public enum PreviewState
{
    Idle,
    Hide,
    AnimationAppear,
    AnimationHide
}

public enum Collide2DType
{
    Trigger2D,
    Collision2D
}

public enum PowerStyle
{
    Defensive,
    Aggressive,
    Utility
}

public enum ShopItemType
{
    Bundle,
    GameCurrency,
    Daily,
    Reward
}

public enum SkinState
{
    Victory,
    Defeat,
    Idle
}

public enum SkinUnlockType
{
    Reward,
    Special,
    Promotion
}

public enum StainType
{
    Slime,
    Poo
}

/// <summary>
/// Each value is the id of a skin earned by consecutive play.
/// </summary>
public enum SpecialSkin
{
    /// <summary>
    /// The explicit number makes the value equal the skin's id rather than its position in the
    /// list.
    /// </summary>
    Faithful = 37
}

public enum Availability
{
    Normal,
    Special
}
