public enum Enum_BlockColor
{
    Uninit = -1,
    Red,
    Orange,
    Yellow,
    Green,
    Cyan,
    Blue,
    Purple,
}
