/// <summary>
/// Declares the enums for board field colour, state and type, icon corner, and player state and
/// status; each member has an explicit value counting up from zero.
/// </summary>
public enum fieldColorEnum
{
	Neutral = 0,
	Red = 1,
	Green = 2,
	Blue = 3,
	Yellow = 4
}

public enum fieldStateEnum
{
	Free = 0,
	Occupied = 1
}

public enum fieldTypeEnum
{
	Normal = 0,
	Start = 1,
	Safe = 2,
	Home = 3,
	Goal = 4
}

public enum iconLocation
{
	BottomRight = 0,
	BottomLeft = 1,
	TopRight = 2,
	TopLeft = 3
}

public enum playerStateEnum
{
	Home = 0,
	Idle = 1,
	Move = 2,
	Jump = 3,
	Hit = 4,
	GetHit = 5,
	Safe = 6,
	Bored = 7
}

public enum playerStatusEnum
{
	Active = 0,
	Inactive = 1
}
