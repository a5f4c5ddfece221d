/*
 * Builds the privacy notice scene: a camera, a canvas with a background, a title and body text,
 * and an Accept button that is handed the PrivacySceneManager's AcceptAgreement method.
 */
using UnityEngine;

// PrivacyScene: the privacy notice shown until the player accepts it.
public static class PrivacySceneScene
{
    [Scene("PrivacyScene")]
    public static void Build()
    {
        Art.Camera();
        var canvas = Art.Canvas().transform;
        var privacy = Art.Add<PrivacySceneManager>("PrivacySceneManager");
        Art.Image("Background", canvas, 0, 0, 2048, 1536);
        Art.Text("PrivacyTitle", canvas, "Privacy Policy", 0, 500);
        Art.Text("PrivacyText", canvas, "We respect your privacy. Please read and accept our Privacy Policy to continue.", 0, 100);
        Art.Button("AcceptButton", canvas, privacy.AcceptAgreement, 0, -400, "Accept");
    }
}
