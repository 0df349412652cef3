/// <summary>
/// Which neighbouring cells count: all, only horizontal and vertical, or only corners.
/// </summary>
public enum NBTypeEnum
{
    NBUnknown = 0,
    NBAll = 1,
    NBHorVert = 2,
    NBCorner = 3,
}

public enum PatternID
{
    NoPID = 0,
    User = 1,
    RandomFill = 2,
    Squares = 3,
    Checker = 4,
    FaderEgg = 5,
    Circles = 6,
    Diamonds = 7,
}

public enum PatternType
{
    NoPattern = 0,
    File = 1,
    Random = 2,
    Geometric = 3,
    Custom = 4,
}

/// <summary>
/// Rule layout by dimension count and bit width.
/// </summary>
public enum RuleTypeEnum
{
    RTUnknown = 0,
    Dim1Bit16 = 1,
    Dim2Bit16 = 2,
    Dim2Bit24 = 3,
    Dim2Bit32 = 4,
    Dim3Bit24 = 5,
    Dim3Bit32 = 6,
}
