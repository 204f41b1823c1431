/// <summary>
/// Declares a single parameterless callback, OnBackClick, for implementing types.
/// </summary>
public interface AndroidBackClickHandler {
	void OnBackClick();
}
