/*
 * Board-level types of the puzzle: block colours (the map byte is colour, +10 ivy, +20 ice),
 * tile and game states, swipe and hint directions (Swipes = HintType + 1) and board points.
 */

public enum BLOCKCOLOR
{
    NONE = 0,
    BLUE = 1,
    GREEN = 2,
    ORANGE = 3,
    RED = 4,
    VIOLET = 5,
    ICE = 6,    // effect material of a breaking ice block, never a map colour
}

public enum BlockState { IDLE, PREPARE, MOVE }

public enum GameState { IDLE, PREPARE, SWIPE, PROCESS, SHAKING, CLEAR, FAIL }

public enum HintType { UP = 0, RIGHT = 1, DOWN = 2, LEFT = 3 }

public enum Swipes { None = 0, Up = 1, Right = 2, Down = 3, Left = 4 }

public class Point
{
    public int x;
    public int y;
    public int X => x;
    public int Y => y;

    public Point(int x, int y) { this.x = x; this.y = y; }
    public Point(Point p) : this(p.x, p.y) { }

    public static bool operator ==(Point a, Point b) => a is null ? b is null : !(b is null) && a.x == b.x && a.y == b.y;
    public static bool operator !=(Point a, Point b) => !(a == b);
    public override bool Equals(object obj) => obj is Point p && this == p;
    public override int GetHashCode() => x * 31 + y;
}
