/// <summary>
/// Hero and box walking direction; HeroWalk and BoxController index arrays of 5 with it.
/// </summary>
public enum DIRECTION
{
    D_None,
    D_Left,
    D_Right,
    D_Up,
    D_Down,
}

/// <summary>
/// Skill direction. Offset, angle and sprite tables are indexed by the first four, so the order
/// must stay left, right, up, down; RANDOM means pick one.
/// </summary>
public enum Direction
{
    LEFT,
    RIGHT,
    UP,
    DOWN,
    RANDOM,
}
