/*
 * Plays the splash animation on start and then loads the menu scene. Start finds the two logo
 * sprites by child name, and a coroutine runs the tweens. It first sets GameSystem to preProfile,
 * then scales the cog, slides the text to the origin, fades both out and loads
 * Common.MENU_SCENE_NAME after about 3.3 seconds.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;

public class SplashController : MonoBehaviour {

    private UISprite LogoText;
    private UISprite LogoCog;

    void Start () {
        LogoText = transform.FindChild("Logo-Text").GetComponent<UISprite>();
        LogoCog = transform.FindChild("Logo-Cog").GetComponent<UISprite>();

        StartCoroutine("ShowMelremexScreen");
    }

    private IEnumerator ShowMelremexScreen()
    {
        GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        game.CurrentMenuState = GameSystem.GameMenuState.preProfile;

		TweenScale.Begin(LogoCog.gameObject,1,new Vector3(0.5f,0.5f,0.5f));
		yield return new WaitForSeconds(1f);
		TweenPosition.Begin(LogoText.gameObject,0.3f,new Vector3(0,0,0));
		// The wait is 1.3 seconds: the 0.3-second slide plus a one-second pause.
		yield return new WaitForSeconds(1.3f);
		TweenAlpha.Begin(LogoText.gameObject,1,0);
		TweenAlpha.Begin(LogoCog.gameObject,1,0);

		yield return new WaitForSeconds(1f);
		ShowMenu();
		
		StopCoroutine("ShowMelremexScreen");
    }

    private void ShowMenu()
    {
        Application.LoadLevel(Common.MENU_SCENE_NAME);
    }
}
