/// <summary>
/// Names the two popup buttons: ok and close.
/// </summary>
public enum PopUpButtonType
{
	okButton,
	closeButton
}
