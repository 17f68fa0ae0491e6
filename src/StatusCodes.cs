/// <summary>
/// Seven integer status codes, Idle through Cancelled, numbered 0 to 6 in declaration order and set
/// once by the static constructor.
/// </summary>
internal static class StatusCodes
{
	#region fields

	#region class: internal fields

	internal static readonly int Idle;
	internal static readonly int Started;
	internal static readonly int Reading;
	internal static readonly int Writing;
	internal static readonly int Finished;
	internal static readonly int Failed;
	internal static readonly int Cancelled;

	#endregion

	#endregion

	#region c'tors and finalizer

	#region class: static c'tor

	static StatusCodes()
	{
		Idle = 0;
		Started = 1;
		Reading = 2;
		Writing = 3;
		Finished = 4;
		Failed = 5;
		Cancelled = 6;
	}

	#endregion

	#endregion
}
