/// <summary>
/// Saves the privacy agreement as accepted, then opens the intro scene.
/// </summary>
public class PrivacySceneManager : MenuController {

	public void AcceptAgreement()
	{
		ProgressTracker.SaveInt("AgreementAccepted", 1);
		ChangeScene("IntroScene");
	}
}
