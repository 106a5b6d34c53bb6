/*
 * Each test builds a small scene, sets up the game's camera or effect components, and then drives
 * them with messages, broadcasts, key presses or frames run through the frame loop. It then checks
 * the state those components leave behind, such as positions, enabled flags, colours, animation
 * speeds and log text. Objects are usually created inactive so their fields and tags are set
 * before their scripts wake. Every test gets GameTest's fresh statics, data folder and captured
 * error output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrakeToWinModel;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Job 26: cameras and effects; nothing is drawn, the state their code sets is checked.</summary>
	public class CameraAndEffectsTests : GameTest
	{
		/// <summary>A prefab (out of the scene) holding a mesh renderer, as the effects' inspector fields do.</summary>
		static GameObject MeshPrefab(string name)
		{
			// The prefab is registered under its name in Resources so code that loads it by name
			// finds it; its MeshRenderer is what the later checks read on the spawned copy.
			GameObject prefab = Make(name);
			prefab.AddComponent<MeshRenderer>();
			Resources.Register(name, prefab);
			return prefab;
		}

		[Fact]
		public void OrbitCameraCirclesTheConfiguredCar()
		{
			// The tag and components are added while the object is inactive, so CamOrbit sees them
			// all when it is switched on.
			GameObject cam = Inactive("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CamOrbit>();
			cam.SetActive(true);
			// With no car configured yet, the camera stays at the origin.
			Frames(3);
			Near(Vector3.zero, cam.transform.position);

			GameObject car = Make("Player Car");
			car.transform.position = new Vector3(10f, 0f, 5f);
			// The car itself is the payload of CAR_CONFIGURED.
			Send(Common.CAR_CONFIGURED, car);
			Frames(5);
			Vector3 first = cam.transform.position;
			Frames(5);

			// The distance must be 4 to three decimals, and the camera must also have moved
			// between frames 5 and 10, so it is circling the car and not resting beside it.
			Assert.Equal(4f, Vector3.Magnitude(cam.transform.position - car.transform.position), 3);
			Assert.True(Vector3.Magnitude(cam.transform.position - first) > 0.01f);
		}

		[Fact]
		public void CamControlSwitchesBetweenRaceAndPauseCameras()
		{
			GameObject rig = Inactive("Camera Rig");
			CamControl control = rig.AddComponent<CamControl>();
			control.m_scrSmoothFollow = rig.AddComponent<CameraSmoothFollow>();
			control.m_scrMouseOrbit = rig.AddComponent<CamOrbit>();
			control.m_mainCam = Make("Main Camera", rig.transform).transform;
			control.m_mainCam.localPosition = new Vector3(1f, 2f, 3f);
			rig.SetActive(true);

			// Broadcasts act at once: each check follows its broadcast with no frames run, and the
			// main camera's local offset of (1, 2, 3) must be back to zero.
			EventManagerJavaScript.BroadcastCountDownStart();
			Assert.True(control.m_scrSmoothFollow.enabled);
			Assert.False(control.m_scrMouseOrbit.enabled);
			Near(Vector3.zero, control.m_mainCam.localPosition);

			EventManagerJavaScript.BroadcastPause(true);
			Assert.True(control.m_scrMouseOrbit.enabled);
			Assert.False(control.m_scrSmoothFollow.enabled);
			EventManagerJavaScript.BroadcastPause(false);
			Assert.True(control.m_scrSmoothFollow.enabled);
			EventManagerJavaScript.BroadcastRaceFinished();
			Assert.True(control.m_scrMouseOrbit.enabled);
		}

		[Fact]
		public void FollowCameraLooksAtItsTargetAndDeathCamAtTheMainCamera()
		{
			GameObject main = Make("Main Camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -10f);
			GameObject target = Make("Target");
			target.transform.position = new Vector3(5f, 0f, 0f);
			GameObject follower = Inactive("Follower");
			follower.AddComponent<CameraFollow>().objToFollow = target.transform;
			follower.SetActive(true);
			GameObject death = Inactive("Death Cam");
			death.tag = "Death";
			death.AddComponent<CameraFollow>().objToFollow = target.transform;
			death.SetActive(true);
			// Worked: the follower sits at the origin and the target at (5, 0, 0), so its forward
			// is +x. The camera tagged Death faces the main camera at (0, 0, -10) instead, giving
			// (0, 0, -1), even though it is given the same target.
			Frames(1);

			Near(Vector3.right, follower.transform.forward);
			Near(new Vector3(0f, 0f, -1f), death.transform.forward);
		}

		[Fact]
		public void MenuCameraPlaysItsClipsOnMenuMessages()
		{
			GameObject cam = Inactive("Main Camera");
			Animation animation = cam.AddComponent<Animation>();
			// A 1.5-second clip makes the close case visible: it plays backward from its end, with
			// speed -1 and time 1.5.
			animation["CarSetup"].length = 1.5f;
			cam.AddComponent<CameraMenuBehaviour>();
			cam.SetActive(true);

			Send(Common.CAR_MENU_OPENED);
			Assert.Equal(1f, animation["CarSetup"].speed);
			Assert.Equal(0f, animation["CarSetup"].time);
			Send(Common.CAR_MENU_CLOSED);
			Assert.Equal(-1f, animation["CarSetup"].speed);
			Assert.Equal(1.5f, animation["CarSetup"].time);

			// The state is set to loadingBackward before the change to mainMenu; in that case the
			// Profile clip is expected to be held at time 2 with speed 0.
			Game.CurrentMenuState = GameSystem.GameMenuState.loadingBackward;
			ChangeMenuState(GameSystem.GameMenuState.mainMenu);
			Assert.Equal(0f, animation["Profile"].speed);
			Assert.Equal(2f, animation["Profile"].time);

			ChangeMenuState(GameSystem.GameMenuState.preProfile);
			// The speed is zeroed by hand, so only the menu code can bring it back to 1 within the
			// 2.1 seconds run.
			animation["Splash"].speed = 0f;
			Seconds(2.1f);
			Assert.Equal(1f, animation["Splash"].speed);
		}

		[Fact]
		public void BoostFlameAndParticlesFollowTheBoost()
		{
			GameObject car = Inactive("Player Car");
			BoostEffect flame = car.AddComponent<BoostEffect>();
			flame.boostPrefab = MeshPrefab("Boost");
			// There are two frames of start-up animation and four textures; after three frames of
			// boost, the flame must show one of those four textures.
			flame.numberOfFramesForInitialAnimation = 2;
			flame.texture = new Texture[] { new Texture(), new Texture(), new Texture(), new Texture() };
			ParticleSystem particles = car.AddComponent<ParticleSystem>();
			car.AddComponent<BoostEffectParticle>();
			car.SetActive(true);
			Frames(1);
			// Child 0 is the copy of the boost prefab made when the car wakes, and it stays hidden
			// until a boost starts.
			MeshRenderer boost = car.transform.GetChild(0).GetComponent<MeshRenderer>();
			Assert.False(boost.enabled);

			EventManagerJavaScript.BroadcastBoost(true);
			Frames(3);
			Assert.True(boost.enabled);
			Assert.True(particles.isPlaying);
			Assert.Contains(boost.material.mainTexture, flame.texture);

			EventManagerJavaScript.BroadcastBoost(false);
			Assert.False(boost.enabled);
			Assert.False(particles.isPlaying);
		}

		[Fact]
		public void BrakeLightsTintTheCarAndShowTheReflection()
		{
			GameObject car = Inactive("Player Car");
			// Worked: the car is at z 4 with no rotation, so a reflection 0.5 behind it sits at z
			// 3.5.
			car.transform.position = new Vector3(0f, 0f, 4f);
			car.AddComponent<MeshRenderer>();
			BrakeLights lights = car.AddComponent<BrakeLights>();
			lights.brakePrefab = MeshPrefab("Brake Light");
			lights.distanceBehindTheCar = 0.5f;
			car.SetActive(true);
			Frames(1);
			Transform reflection = car.transform.GetChild(0);
			Near(new Vector3(0f, 0f, 3.5f), reflection.position);

			EventManagerJavaScript.BroadcastBrake(true);
			Assert.Equal(lights.brakeLightsColour, car.renderer.material.color);
			Assert.True(reflection.GetComponent<MeshRenderer>().enabled);
			EventManagerJavaScript.BroadcastBrake(false);
			Assert.Equal(Color.white, car.renderer.material.color);
			Assert.False(reflection.GetComponent<MeshRenderer>().enabled);

			EventManagerJavaScript.BroadcastBrake(true);
			// An explosion during braking must restore white and hide the reflection, just as
			// releasing the brake does.
			EventManagerJavaScript.BroadcastStartExplosion();
			Assert.Equal(Color.white, car.renderer.material.color);
			Assert.False(reflection.GetComponent<MeshRenderer>().enabled);
		}

		[Fact]
		public void WheelHangsFromItsColliderAndLaysSkidMarksOnTheRoad()
		{
			SoundManagerContainer container = MakeSoundContainer(Clip("skid_01"), SoundManagerContainer.SoundType.carSounds)[0].GetComponent<SoundManagerContainer>();
			SkidMarks marks = Make("Skidmarks").AddComponent<SkidMarks>();
			GameObject road = Make("Road");
			road.tag = "road";
			BoxCollider roadCollider = road.AddComponent<BoxCollider>();

			GameObject body = Make("Car Body");
			body.transform.position = new Vector3(0f, 1f, 0f);
			WheelCollider collider = body.AddComponent<WheelCollider>();
			collider.suspensionDistance = 0.25f;
			collider.radius = 0.4f;
			GameObject wheel = Inactive("Wheel FL");
			WheelAlignment alignment = wheel.AddComponent<WheelAlignment>();
			alignment.wheelID = 1;
			alignment.wheelCollider = collider;
			wheel.SetActive(true);
			Frames(1);
			// Worked: with no ground hit, the wheel hangs at the collider's height less the
			// suspension distance, 1 - 0.25 = 0.75.
			Near(new Vector3(0f, 0.75f, 0f), wheel.transform.position);

			// A sideways slip of 15 on a collider tagged road counts as skidding; at the smaller
			// slip of 2 below, the skid sound must stop within one frame.
			collider.groundHit = new WheelHit { collider = roadCollider, sidewaysSlip = 15f, point = new Vector3(0f, 0f, 0f), normal = Vector3.up };
			Frames(3);
			Assert.Equal(3, marks.AddSkidMark(Vector3.zero, Vector3.up, 1f, -1));
			Assert.True(container.audioSourceSkid.isPlaying);

			collider.groundHit = new WheelHit { collider = roadCollider, sidewaysSlip = 2f };
			Frames(1);
			Assert.False(container.audioSourceSkid.isPlaying);
		}

		[Fact]
		public void ShadowFollowsTheCarAndSquashesWithItsTilt()
		{
			GameObject car = Make("Player Car");
			car.transform.position = new Vector3(3f, 1f, 2f);
			car.transform.rotation = Quaternion.Euler(60f, 30f, 0f);
			GameObject shadow = Inactive("Shadow", car.transform);
			Projector projector = shadow.AddComponent<Projector>();
			shadow.AddComponent<ShadowBehaviour>();
			shadow.SetActive(true);
			Frames(1);

			Assert.Equal(1.5f, projector.aspectRatio, 3);
			Near(new Vector3(3f, 1f + 10f - 7f / 3f, 2f), shadow.transform.position);
			Near(new Vector3(0f, -1f, 0f), shadow.transform.forward);
			// Worked: the shadow projects straight down, and its up follows the car's 30° yaw
			// flattened onto the ground, (sin 30°, 0, cos 30°) = (0.5, 0, √3/2).
			Near(new Vector3(0.5f, 0f, (float)Math.Sqrt(3) / 2f), shadow.transform.up);
		}

		[Fact]
		public void RagDollIsRemovedWhenTheCarHasExploded()
		{
			GameObject ragdoll = Make("Ragdoll");
			ragdoll.AddComponent<RagDollBehaviour>();
			Frames(1);
			EventManagerJavaScript.BroadcastCarFinishedExploding();
			Frames(1);
			// Unity objects compare false once destroyed, so this checks that the ragdoll is gone.
			Assert.False(ragdoll);
		}

		[Fact]
		public void AfterRaceJumpAddsDragOnlyAfterTheRace()
		{
			GameObject jump = Make("Jump");
			AfterRaceJump trigger = jump.AddComponent<AfterRaceJump>();
			float drag = 0f;
			// Each onAirDrag broadcast is caught here. Before RACE_ENDED no drag is sent; after
			// it, the drag is 15, or 25 with slowDown; RESTART_RACE brings it back to none.
			EventManagerJavaScript.onAirDrag += v => drag = v;

			jump.SendMessage("OnTriggerEnter");
			Assert.Equal(0f, drag);
			Send(Common.RACE_ENDED);
			jump.SendMessage("OnTriggerEnter");
			Assert.Equal(15f, drag);
			trigger.slowDown = true;
			jump.SendMessage("OnTriggerEnter");
			Assert.Equal(25f, drag);

			drag = 0f;
			Send(Common.RESTART_RACE);
			jump.SendMessage("OnTriggerEnter");
			Assert.Equal(0f, drag);
		}

		[Fact]
		public void ScreenshotIsTakenOnTheKey()
		{
			Make("Screenshots").AddComponent<HiResScreenShotV2>();
			Frames(1);
			// The screenshot notice is logged to standard error, which GameTest captures in
			// errors.
			Assert.DoesNotContain("Screenshot saved", errors.ToString());
			Input.SetKeyDown(KeyCode.L);
			Frames(1);
			Assert.Contains("Warning: Screenshot saved: " + Application.dataPath + "/screenshots/screen_", errors.ToString());
		}

		[Fact]
		public void ShuffleKeepsTheItemsOfAListLongerThanAByteCounts()
		{
			// 300 items is more than a byte can count. The 5-second wait catches a shuffle that
			// never ends, and sorting then comparing proves no item was lost or duplicated.
			List<int> list = new List<int>(Enumerable.Range(0, 300));
			Assert.True(Task.Run(() => list.Shuffle()).Wait(5000));
			list.Sort();
			Assert.Equal(Enumerable.Range(0, 300), list);
		}

		[Fact]
		public void ExpensiveLayoutScriptsAreTurnedOff()
		{
			GameObject panel = Make("Panel");
			UIAnchor anchor = Part<UIAnchor>("Anchor", panel.transform);
			UIStretch stretch = Part<UIStretch>("Body/Background", panel.transform);
			// Giving the same path twice puts both components on one object, which is then
			// deactivated, so the scripts of inactive objects must be turned off too.
			UIAnchor hiddenAnchor = Part<UIAnchor>("Hidden", panel.transform);
			UIStretch hiddenStretch = Part<UIStretch>("Hidden", panel.transform);
			hiddenAnchor.gameObject.SetActive(false);

			GUIUtils.TurnOffExpensiveScripts(panel.transform);
			Assert.False(anchor.enabled);
			Assert.False(stretch.enabled);
			Assert.False(hiddenAnchor.enabled);
			Assert.False(hiddenStretch.enabled);
		}
	}
}
