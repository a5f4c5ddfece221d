using UnityEngine;

public class PrivacySceneManager : MenuController {

	public void AcceptAgreement()
	{
		PlayerPrefs.SetInt("AgreementAccepted", 1);
		PlayerPrefs.Save();
		ChangeScene("IntroScene");
	}
}
