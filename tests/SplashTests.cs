/*
 * Builds a splash object holding two logo sprites and a SplashController, then advances simulated
 * time and checks the logo's state at set moments. At 1.2, 1.5 and 3.1 seconds it checks the cog
 * scale, the text position and alpha, and the cog's partial fade. At 3.5 seconds it checks that
 * the menu scene has loaded, the splash objects are gone and the persistent root remains.
 */
using BrakeToWinModel;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	public class SplashTests : GameTest
	{
		/// <summary>Job 2: the splash scene as it holds the logo, run over the frame loop.</summary>
		[Fact]
		public void SplashTweensTheLogoThenLoadsTheMenuScene()
		{
			GameObject kept = Make("Context");
			// Marked to survive loads so the final check can tell the kept root apart from the
			// destroyed splash objects.
			Object.DontDestroyOnLoad(kept);
			GameObject splash = Inactive("Splash");
			UISprite text = Part<UISprite>("Logo-Text", splash.transform);
			text.transform.localPosition = new Vector3(-800, 0, 0);
			UISprite cog = Part<UISprite>("Logo-Cog", splash.transform);
			splash.AddComponent<SplashController>();
			// Activated only after its logo parts exist, so the controller finds them when it
			// starts.
			splash.SetActive(true);

			Seconds(1.2f);
			Assert.Equal(GameSystem.GameMenuState.preProfile, Game.CurrentMenuState);
			Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), cog.transform.localScale);
			Seconds(0.3f);
			Assert.Equal(Vector3.zero, text.transform.localPosition);
			Assert.Equal(1f, text.alpha);

			Seconds(1.6f);
			Assert.True(cog.alpha < 1f && cog.alpha > 0f);
			Assert.Equal("", Application.loadedLevelName);

			Seconds(0.4f);
			Assert.Equal("MenuScene2", Application.loadedLevelName);
			// Unity's bool conversion is false for destroyed objects.
			Assert.False(splash);
			Assert.False(cog);
			Assert.True(kept);
		}
	}
}
