/// <summary>
/// A server response handed to XComSuccessDelegate.
/// </summary>
public class XComResponse
{
}
