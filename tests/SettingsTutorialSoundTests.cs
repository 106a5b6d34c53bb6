/*
 * Tests the settings panel's volume and mute controls, the tutorial slides, the tutorial and
 * volume state saved per profile, and the music and effects players. Helper builders assemble each
 * panel on an inactive object, attach its controller and parts, and then activate it, so the
 * controller starts with its fields already set. MakeSoundContainer returns its sources in a fixed
 * order: music at index 0, engine, boost and skid at 1 to 3, and interface clicks at 4. Timing
 * checks run frames or simulated seconds, and the tests trace clip lengths and fade steps through
 * their numbers.
 */
using System.Collections.Generic;
using BrakeToWinModel;
using UnityEngine;
using Xunit;
using SoundType = SoundManagerContainer.SoundType;

namespace BrakeToWin.Tests
{
	/// <summary>Jobs 19 (settings), 20 (tutorial) and 21 (sound and music).</summary>
	public class SettingsTutorialSoundTests : GameTest
	{
		/// <summary>
		/// Looked up from the model locator on each access, so a test reads whatever instance is
		/// current at that moment.
		/// </summary>
		static GameSettingsManager Settings { get { return ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager; } }

		static SoundManager Sound { get { return ModelLocator.GetModelInstance<SoundManager>() as SoundManager; } }

		static SettingsController MakeSettings()
		{
			GameObject go = Inactive("Settings Panel");
			go.AddComponent<UIPanel>();
			Make("Quad", go.transform);
			SettingsController settings = go.AddComponent<SettingsController>();
			// The parts are attached while the panel is inactive, so the controller finds them
			// when it first starts.
			settings.MusicVolume = Part<UISlider>("Music Slider", go.transform);
			settings.SFXVolume = Part<UISlider>("SFX Slider", go.transform);
			settings.MusicToggle = Part<UIToggle>("Music Toggle", go.transform);
			settings.SoundFXToggle = Part<UIToggle>("SFX Toggle", go.transform);
			go.SetActive(true);
			return settings;
		}

		static TutorialController MakeTutorial()
		{
			GameObject go = Inactive("Tutorial Panel");
			go.AddComponent<UIPanel>();
			foreach (string child in new[] { "Previous", "Next", "Quad" }) Make(child, go.transform);
			Part<UITexture>("Slide", go.transform);
			Part<UILabel>("Instruction", go.transform);
			TutorialController tutorial = go.AddComponent<TutorialController>();
			go.SetActive(true);
			// The slide textures are registered under Tutorial/slide-1 to Tutorial/slide-5 after
			// activation, and the tests read slides only after a later state change or profile
			// click.
			for (int i = 1; i <= 5; i++)
			{
				Texture2D slide = new Texture2D();
				slide.name = "slide-" + i;
				Resources.Register("Tutorial/slide-" + i, slide);
			}
			return tutorial;
		}

		/// <summary>The profile screen: a slot per profile with the children its GUI update fills.</summary>
		static ProfileController MakeProfiles()
		{
			GameObject go = Inactive("Profile Panel");
			go.AddComponent<UIPanel>();
			MakeProfileSlots(go.transform);
			ProfileController controller = go.AddComponent<ProfileController>();
			go.SetActive(true);
			// One frame lets the controller start and fill its slots.
			Frames(1);
			return controller;
		}

		static void AssertSlide(TutorialController tutorial, int number, bool previous, bool next)
		{
			Transform t = tutorial.transform;
			Assert.Equal("slide-" + number, t.Find("Slide").GetComponent<UITexture>().mainTexture.name);
			// Each slide must come with some instruction text, whatever its wording.
			Assert.False(string.IsNullOrEmpty(t.Find("Instruction").GetComponent<UILabel>().text));
			Assert.Equal(previous, t.Find("Previous").gameObject.activeSelf);
			Assert.Equal(next, t.Find("Next").gameObject.activeSelf);
		}

		// ---- Job 19: settings ----

		/// <summary>Job 19: the saved volumes reach the sliders; changes go through the settings to the sound sources and the save.</summary>
		[Fact]
		public void SettingsVolumesReachTheSoundAndComeBackWithTheProfile()
		{
			AudioSource[] sources = MakeSoundContainer();
			SettingsController controller = MakeSettings();
			Frames(1);
			LoadProfile();
			Assert.False(controller.gameObject.activeSelf);
			ChangeMenuState(GameSystem.GameMenuState.settings);
			Assert.True(controller.gameObject.activeSelf);
			// A fresh profile starts with music at 0.75, effects at 1 and music switched on.
			Assert.Equal(0.75f, controller.MusicVolume.value);
			Assert.Equal(1f, controller.SFXVolume.value);
			Assert.True(controller.MusicToggle.value);

			controller.MusicVolume.value = 0.4f;
			// The handler gets the new slider value, and 0.4 reaches the music source.
			controller.SetMusicVolume(controller.MusicVolume.value);
			// One decrease lowers the effects level from 1 to 0.9, both on the slider and on all
			// four effect sources. The four-decimal precision absorbs float error.
			controller.DecreaseSFXVolume();
			Assert.Equal(0.4f, sources[0].volume);
			Assert.Equal(0.9f, controller.SFXVolume.value, 4);
			foreach (AudioSource effects in new[] { sources[1], sources[2], sources[3], sources[4] })
				Assert.Equal(0.9f, effects.volume, 4);
			ChangeMenuState(GameSystem.GameMenuState.mainMenu);
			Assert.False(controller.gameObject.activeSelf);

			// Profile two never saved any changes, so it shows the defaults again, while profile
			// one brings back 0.4 and 0.9.
			LoadProfile(Common.Profiles.profileTwo);
			ChangeMenuState(GameSystem.GameMenuState.settings);
			Assert.Equal(0.75f, controller.MusicVolume.value);
			Assert.Equal(1f, sources[1].volume);
			LoadProfile();
			ChangeMenuState(GameSystem.GameMenuState.settings);
			Assert.Equal(0.4f, controller.MusicVolume.value);
			Assert.Equal(0.9f, controller.SFXVolume.value, 4);
			// The car, boost and skid sources start at the profile's saved effects level.
			foreach (AudioSource effects in new[] { sources[1], sources[2], sources[3] })
				Assert.Equal(0.9f, effects.volume, 4);
		}

		[Theory]
		[InlineData(1.5f, 1f, false)]
		[InlineData(-0.5f, 0f, true)]
		[InlineData(0.3f, 0.3f, false)]
		public void VolumeIsClampedAndZeroIsMute(float asked, float stored, bool mute)
		{
			// Requested levels are clamped to the range 0 to 1, and zero counts as mute: -0.5
			// stores 0 and mutes, while 1.5 stores 1 and stays audible.
			LoadProfile();
			MakeSettings().SetSFXVolume(asked);
			Assert.Equal(stored, Settings.GetSoundFXVolume());
			Assert.Equal(mute, Settings.IsSoundFXMute());
		}

		[Fact]
		public void IncreaseStopsAtTheMaximum()
		{
			LoadProfile();
			SettingsController controller = MakeSettings();
			// Four steps up from the default go past the maximum, and the level stops there with
			// the music still switched on.
			for (int i = 0; i < 4; i++) controller.IncreaseMusicVolume();
			Assert.Equal(Common.SOUND_MAX_VOLUME, Settings.GetMusicVolume());
			Assert.True(controller.MusicToggle.value);
		}

		/// <summary>Muting sets the level to zero; unmuting puts the slider at half, whose change sets the level.</summary>
		[Fact]
		public void MuteToggleSilencesAndRestoresTheMusic()
		{
			AudioSource[] sources = MakeSoundContainer();
			LoadProfile();
			SettingsController controller = MakeSettings();
			controller.ToggleMuteMusic();
			Assert.True(Settings.IsMusicMute());
			Assert.Equal(0f, Settings.GetMusicVolume());
			Assert.Equal(0f, controller.MusicVolume.value);
			Assert.Equal(0f, sources[0].volume);

			controller.ToggleMuteMusic();
			// Unmuting moved the slider to 0.5, and the handler is called with that value so that
			// it reaches the music source.
			controller.SetMusicVolume(controller.MusicVolume.value);
			Assert.False(Settings.IsMusicMute());
			Assert.Equal(0.5f, sources[0].volume);
			Assert.True(controller.MusicToggle.value);
		}

		[Fact]
		public void MuteTogglesShowTheSoundOff()
		{
			SettingsController controller = MakeSettings();
			Frames(1);
			LoadProfile();
			ChangeMenuState(GameSystem.GameMenuState.settings);
			Assert.True(controller.MusicToggle.value);
			Assert.True(controller.SoundFXToggle.value);

			// The toggles show true while sound is on, so after muting both show false.
			controller.ToggleMuteMusic();
			controller.ToggleMuteSFX();

			Assert.False(controller.MusicToggle.value);
			Assert.False(controller.SoundFXToggle.value);
		}

		[Fact]
		public void ToggleSoundFXFollowsTheBroadcast()
		{
			GameObject go = Inactive("Ambience");
			AudioSource source = go.AddComponent<AudioSource>();
			go.AddComponent<ToggleSoundFX>();
			go.SetActive(true);
			// The source plays while effects are broadcast on and stops when they are broadcast
			// off.
			EventManagerJavaScript.BroadcastSoundFX(true);
			Assert.True(source.isPlaying);
			EventManagerJavaScript.BroadcastSoundFX(false);
			Assert.False(source.isPlaying);
		}

		// ---- Job 20: tutorial ----

		/// <summary>Job 20: slides step and clamp with their buttons; closing returns to the main menu.</summary>
		[Fact]
		public void TutorialStepsThroughItsSlidesAndClosesToTheMainMenu()
		{
			TutorialController tutorial = MakeTutorial();
			// Entering the tutorial state shows the panel fully opaque at slide 1, with only Next
			// visible.
			ChangeMenuState(GameSystem.GameMenuState.tutorial);
			Assert.True(tutorial.gameObject.activeSelf);
			Assert.True(tutorial.transform.Find("Quad").gameObject.activeSelf);
			Assert.Equal(1f, tutorial.GetComponent<UIPanel>().alpha);
			AssertSlide(tutorial, 1, false, true);

			tutorial.NextSlide();
			AssertSlide(tutorial, 2, true, true);
			// Five more steps from slide 2 stop at slide 5, where Next hides. Five steps back from
			// slide 4 stop at slide 1, where Previous hides.
			for (int i = 0; i < 5; i++) tutorial.NextSlide();
			AssertSlide(tutorial, 5, true, false);
			tutorial.PreviousSlide();
			AssertSlide(tutorial, 4, true, true);
			for (int i = 0; i < 5; i++) tutorial.PreviousSlide();
			AssertSlide(tutorial, 1, false, true);

			tutorial.CloseTutorial();
			Assert.False(tutorial.gameObject.activeSelf);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
		}

		[Fact]
		public void ANewProfileOpensTheTutorial()
		{
			TutorialController tutorial = MakeTutorial();
			// Closing first hides the panel, so the profile click must reopen it at slide 1.
			tutorial.CloseTutorial();
			MakeProfiles().onProfileClicked(Common.Profiles.profileOne);
			Assert.True(tutorial.gameObject.activeSelf);
			AssertSlide(tutorial, 1, false, true);
		}

		[Fact]
		public void ViewedTutorialIsSavedAndComesBackWithTheProfile()
		{
			LoadProfile();
			List<TutorialDataModel> tutorials = Settings.GetAllExistingTutorialsAsAList();
			Assert.Equal(3, tutorials.Count);
			// Viewed flags are kept per profile. Marking the second of the three tutorials viewed
			// on profile one leaves profile two and the first tutorial unviewed.
			Settings.SetTutorialToViewed(tutorials[1].modelID);
			Assert.True(Settings.GetTutorialFromGuid(tutorials[1].modelID).viewed);

			LoadProfile(Common.Profiles.profileTwo);
			Assert.False(Settings.GetTutorialFromGuid(tutorials[1].modelID).viewed);
			LoadProfile();
			Assert.True(Settings.GetTutorialFromGuid(tutorials[1].modelID).viewed);
			Assert.False(Settings.GetTutorialFromGuid(tutorials[0].modelID).viewed);
		}

		// ---- Job 21: sound and music ----

		/// <summary>Job 21: menu music on the profile, race music on the race level, end-of-race music, the menu again on the way back.</summary>
		[Fact]
		public void PlaylistsFollowTheGameFromMenuToRaceAndBack()
		{
			// Each clip is followed by the list it belongs to.
			AudioSource[] sources = MakeSoundContainer(Clip("menu"), SoundType.menuSound, Clip("race"), SoundType.soundTracks, Clip("end"), SoundType.endOfRaceSound);
			MakeLauncher();
			LoadProfile();
			Seconds(1);
			Assert.Equal("menu", sources[0].clip.name);
			Assert.True(sources[0].isPlaying);
			Assert.Equal(0.75f, sources[0].volume);

			// Both scenes go into the build list so that the game can load the race and later
			// return to the menu.
			Application.levelsInBuild.Add(Game.CurrentRace.sceneName);
			Application.levelsInBuild.Add(Common.MENU_SCENE_NAME);
			Game.GotoGameState();
			Seconds(2);
			Assert.Equal("race", sources[0].clip.name);
			Assert.True(sources[0].isPlaying);
			Assert.Equal(0.75f, sources[0].volume);

			// The race-ended message switches the music to the end-of-race list.
			Send(Common.RACE_ENDED, this);
			Seconds(2);
			Assert.Equal("end", sources[0].clip.name);
			Assert.True(sources[0].isPlaying);

			Sound.PlayEngineSound(Clip("engine"));
			Game.GotoMenuState();
			// Leaving the race stops the engine sound at once, before the menu music returns over
			// the next seconds.
			Assert.False(sources[1].isPlaying);
			Seconds(2);
			Assert.Equal("menu", sources[0].clip.name);
			Assert.True(sources[0].isPlaying);
			Assert.Equal(0.75f, sources[0].volume);
		}

		/// <summary>A switched-away list resumes where it was; pause silences every list until resumed.</summary>
		[Fact]
		public void SwitchedAndPausedListsResumeWhereTheyWere()
		{
			AudioSource[] sources = MakeSoundContainer(Clip("menu"), SoundType.menuSound, Clip("race"), SoundType.soundTracks);
			LoadProfile();
			Seconds(1);
			// A position is marked in the menu clip so that the test can later check it resumes
			// there.
			sources[0].timeSamples = 5000;
			Frames(1);

			Sound.PlayTrackList();
			Seconds(0.25f);
			// A quarter of a second in, the old list is still fading and sits below the 0.75 music
			// level.
			Assert.True(sources[0].volume < 0.75f);
			Seconds(1);
			Assert.Equal("race", sources[0].clip.name);
			// The race list starts from its beginning, and switching back restores the menu clip
			// at sample 5000.
			Assert.Equal(0, sources[0].timeSamples);

			Sound.PlayLastList();
			Seconds(1);
			Assert.Equal("menu", sources[0].clip.name);
			Assert.Equal(5000, sources[0].timeSamples);
			Assert.True(sources[0].isPlaying);

			Sound.PausePlay();
			Seconds(2);
			Assert.False(sources[0].isPlaying);
			// After a pause, PlayLastList resumes the menu list at the full music level.
			Sound.PlayLastList();
			Seconds(1);
			Assert.Equal("menu", sources[0].clip.name);
			Assert.True(sources[0].isPlaying);
			Assert.Equal(0.75f, sources[0].volume);
		}

		[Fact]
		public void ListMovesToItsNextClipWhenOneEnds()
		{
			AudioSource[] sources = MakeSoundContainer(Clip("a"), SoundType.menuSound, Clip("b"), SoundType.menuSound);
			LoadProfile();
			Seconds(1);
			string first = sources[0].clip.name;
			// Moving past the start and then stopping makes the clip look finished. Within three
			// frames the list has changed clip and is playing again.
			sources[0].timeSamples = 800;
			Frames(1);
			sources[0].Stop();
			Frames(3);
			Assert.NotEqual(first, sources[0].clip.name);
			Assert.True(sources[0].isPlaying);
		}

		[Fact]
		public void VolumeFadesToLowAndBackToTheMusicLevel()
		{
			AudioSource[] sources = MakeSoundContainer(Clip("menu"), SoundType.menuSound);
			LoadProfile();
			Seconds(1);
			// The low level is 0.25, a reset returns to the 0.75 music level, and a fade-out
			// reaches 0, each within one second.
			Sound.SetCurrentVolumeToLow();
			Seconds(1);
			Assert.Equal(0.25f, sources[0].volume);
			Sound.ResetCurrentVolumeToMax();
			Seconds(1);
			Assert.Equal(0.75f, sources[0].volume);
			Sound.FadeSoundOut();
			Seconds(1);
			Assert.Equal(0f, sources[0].volume);
		}

		[Fact]
		public void EffectsBoostAndEnginePlayOnTheirSources()
		{
			AudioSource[] sources = MakeSoundContainer(Clip("click_01"), SoundType.soundFX, Clip("boost_01"), SoundType.carSounds);
			LoadProfile();
			// The click uses the effects level set here, 0.6, and plays once on source 4. The
			// boost loops on source 2 and the engine loops on source 1.
			Settings.SetVolumeFX(0.6f);

			GameObject button = Make("Button");
			button.AddComponent<MELREMEXButtonSound>().soundType = Common.GUISoundType.click_01;
			button.GetComponent<MELREMEXButtonSound>().PlayPressedSound();
			Assert.Equal("click_01", sources[4].clip.name);
			Assert.False(sources[4].loop);
			Assert.Equal(0.6f, sources[4].volume);
			Assert.True(sources[4].isPlaying);

			Sound.PlaySoundBoost("boost_01");
			Assert.True(Sound.IsSoundBoostPlaying());
			Assert.True(sources[2].loop);
			Sound.StopSoundBoost();
			Assert.False(sources[2].isPlaying);

			Sound.PlayEngineSound(Clip("engine"));
			Sound.SetEnginePitch(1.6f);
			Assert.True(sources[1].isPlaying && sources[1].loop);
			Assert.Equal(1.6f, Sound.GetEnginePitch());
		}

		[Fact]
		public void SkidLoopStopsOnlyWhenNoWheelSkids()
		{
			AudioSource[] sources = MakeSoundContainer(Clip("skid_01"), SoundType.carSounds);
			// Skids are tracked per wheel. The loop on source 3 keeps playing while wheel 3 still
			// skids after wheel 1 stops, and it ends only when both have stopped.
			Sound.PlaySoundSkid("skid_01", 1);
			Sound.PlaySoundSkid("skid_01", 3);
			Assert.Equal("skid_01", sources[3].clip.name);
			Assert.True(sources[3].isPlaying && sources[3].loop);
			Sound.StopSoundSkid(1);
			Assert.True(sources[3].isPlaying);
			Sound.StopSoundSkid(3);
			Assert.False(sources[3].isPlaying);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void CarSoundsAreMutedOutsideTheRace(bool racing)
		{
			AudioSource[] sources = MakeSoundContainer();
			// The order of states decides where the test ends. When racing, it ends in the race
			// state with the car sources unmuted; otherwise it ends in the pause menu with them
			// muted.
			ChangeMenuState(racing ? GameSystem.GameMenuState.pauseMenu : GameSystem.GameMenuState.race);
			ChangeMenuState(racing ? GameSystem.GameMenuState.race : GameSystem.GameMenuState.pauseMenu);
			for (int i = 1; i <= 3; i++) Assert.Equal(!racing, sources[i].mute);
		}

		[Fact]
		public void SimpleMusicSystemPlaysWhatItsMessagesSay()
		{
			GameObject go = Inactive("Music");
			AudioSource source = go.AddComponent<AudioSource>();
			SimpleMusicSystem music = go.AddComponent<SimpleMusicSystem>();
			music.songs = new[] { Clip("song") };
			music.endOfRaceMusic = new[] { Clip("finale") };
			go.SetActive(true);
			// After one frame the first song is playing.
			Frames(1);
			Assert.Equal("song", source.clip.name);
			Assert.True(source.isPlaying);

			Send(Common.RACE_ENDED, this);
			Assert.Equal("finale", source.clip.name);
			Send(Common.RESTART_RACE, this);
			Assert.Equal("song", source.clip.name);

			EventManagerJavaScript.BroadcastPause(true);
			Seconds(0.5f);
			// Pausing drops the volume to a quarter of 0.75, which is 0.1875. Unpausing restores
			// 0.75, and the end-music broadcast fades the volume to 0.
			Assert.Equal(0.75f * 0.25f, source.volume, 4);
			EventManagerJavaScript.BroadcastPause(false);
			Seconds(0.5f);
			Assert.Equal(0.75f, source.volume, 4);
			EventManagerGameGUI.BroadcastEndMusic();
			Seconds(1);
			Assert.Equal(0f, source.volume);
		}

		[Fact]
		public void CarBoostSoundFollowsTheBoost()
		{
			GameObject car = Inactive("Car");
			CarBoostSound boost = car.AddComponent<CarBoostSound>();
			boost.boostSound = car.AddComponent<AudioSource>();
			car.SetActive(true);
			EventManagerJavaScript.BroadcastBoost(true);
			Assert.True(boost.boostSound.isPlaying);
			EventManagerJavaScript.BroadcastBoost(false);
			Assert.False(boost.boostSound.isPlaying);
		}

		/// <summary>
		/// Names of the three playlist tracks, each registered by MakeNativeMusic as a two-second
		/// clip under its own name.
		/// </summary>
		static readonly string[] tracks = { "New Age Hippies - Trance Humanism", "Smooth - Unbreakable Circuits of Love", "The Grey Guy - Planet Rising" };

		static NativeAPIMusicSystem MakeNativeMusic()
		{
			foreach (string track in tracks) Resources.Register(track, Clip(track, 2f));
			MakeLauncher();
			NativeAPIMusicSystem music = ModelLocator.GetModelInstance<NativeAPIMusicSystem>() as NativeAPIMusicSystem;
			// The tests read the playing AudioSource from this target after Play.
			music.Target = Make("Music Target");
			return music;
		}

		/// <summary>The playlist system: fades in by its step per tick, moves on as each track ends, pauses after fading out.</summary>
		[Fact]
		public void NativeMusicSystemPlaysItsPlaylist()
		{
			NativeAPIMusicSystem music = MakeNativeMusic();
			music.MasterVolume = 0.05f;
			music.Play();
			AudioSource source = music.Target.GetComponent<AudioSource>();
			Assert.Equal(tracks[0], source.clip.name);
			Assert.True(source.isPlaying);
			Frames(3);
			// The volume rises by 0.01 per frame, so three frames give 0.03. It then stops at the
			// 0.05 master level instead of climbing to 0.08.
			Assert.Equal(0.03f, source.volume, 4);
			Frames(5);
			Assert.Equal(0.05f, source.volume);

			// Each clip lasts two seconds, so the list moves on every two seconds, and
			// PreviousTrack steps back by one.
			Seconds(2f);
			Assert.Equal(tracks[1], source.clip.name);
			Assert.True(source.isPlaying);
			Seconds(2f);
			Assert.Equal(tracks[2], source.clip.name);
			music.PreviousTrack();
			Assert.Equal(tracks[1], source.clip.name);

			music.TogglePause();
			// Pausing fades the volume from 0.05 to 0 and then stops the source. Resuming plays
			// again and fades in from zero, reaching 0.02 after two frames.
			Frames(6);
			Assert.Equal(0f, source.volume);
			Assert.False(source.isPlaying);
			music.TogglePause();
			Frames(2);
			Assert.True(source.isPlaying);
			Assert.Equal(0.02f, source.volume, 4);
		}

		/// <summary>A pause holds the track; after resuming, the tracks move on once per track.</summary>
		[Fact]
		public void NativeMusicSystemHoldsTheTrackWhilePaused()
		{
			NativeAPIMusicSystem music = MakeNativeMusic();
			music.Play();
			AudioSource source = music.Target.GetComponent<AudioSource>();
			Seconds(1f);
			music.TogglePause();
			// Time spent paused does not count toward the track. One second played, two paused,
			// then 2.5 more make 3.5 s of play, which reaches only track 1; two more seconds reach
			// track 2.
			Seconds(2f);
			Assert.Equal(tracks[0], source.clip.name);
			music.TogglePause();
			Seconds(2.5f);
			Assert.Equal(tracks[1], source.clip.name);
			Seconds(2f);
			Assert.Equal(tracks[2], source.clip.name);
		}

		[Fact]
		public void NativeMusicSystemShufflesEveryTrackAwayAndWrapsBackwards()
		{
			NativeAPIMusicSystem music = MakeNativeMusic();
			music.ShufflePlaylist();
			music.Play();
			AudioSource source = music.Target.GetComponent<AudioSource>();
			string first = source.clip.name;
			// After shuffling, the first track to play is not the first name in the list.
			Assert.NotEqual(tracks[0], first);
			HashSet<string> played = new HashSet<string>();
			for (int i = 0; i < 3; i++)
			{
				played.Add(source.clip.name);
				// Three steps back visit every track once and wrap around to the starting track.
				music.PreviousTrack();
			}
			Assert.Equal(new HashSet<string>(tracks), played);
			Assert.Equal(first, source.clip.name);
		}
	}
}
