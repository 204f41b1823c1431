/*
 * Lists three ways of treating the status bar.
 */
namespace ChartboostSDK 
{
	public enum CBStatusBarBehavior {
		Ignore,
		RespectButtons,
		Respect,
	}
}
