/// <summary>
/// A callback that reports only whether a query succeeded.
/// </summary>
public delegate void QueryCompleteDelegate(bool didSucceed);
