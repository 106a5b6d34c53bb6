/*
 * Tests startup and data loading. Startup: a launcher is created, frames are stepped, and the
 * checks cover frame rate, sleep timeout, the per-frame UpdateTick and that the launcher survives
 * a scene load. Data: the GameSystem's cars, colours, cup and current race are compared against
 * the Common enums and GUIDs. A last test points a resource name at nothing and expects the parser
 * to throw.
 */
using System;
using System.Collections.Generic;
using BrakeToWinModel;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	public class StartAndDataTests : GameTest
	{
		/// <summary>Job 1: the persistent root as the first scene holds it, on the frame loop.</summary>
		[Fact]
		public void BootKeepsContextAndDrivesTheUpdateTick()
		{
			LaunchContextBehaviour launcher = MakeLauncher(true);

			int ticks = 0;
			// Subscribed before stepping, so each of the three frames adds one tick.
			Messages.UpdateTick += (sender, e) => ticks++;
			Frames(3);

			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			Assert.Equal(3, ticks);
			CoroutineController coroutines = ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
			Assert.Same(launcher, coroutines.coroutineController);
			Assert.NotNull(Game);

			Application.LoadLevel(Common.MENU_SCENE_NAME);
			Frames(1);
			Assert.True(launcher);
			// One more frame after the menu load gives four, so the tick keeps running across
			// scenes.
			Assert.Equal(4, ticks);
		}

		/// <summary>Job 5: the GameSystem built from the XML resources.</summary>
		[Fact]
		public void GameSystemIsBuiltFromTheResources()
		{
			GameSystem game = Game;

			List<CarDataModel> cars = game.GetAllExistingCarsAsAList();
			// Expects one car per CarType value.
			Assert.Equal(Enum.GetValues(typeof(Common.CarType)).Length, cars.Count);
			foreach (CarDataModel car in cars)
			{
				Assert.False(string.IsNullOrEmpty(car.name));
				Assert.True(car.topSpeedList.Count > 1 && car.accelerationList.Count > 1 && car.boostList.Count > 1
					&& car.brakeList.Count > 1 && car.gripList.Count > 1);
			}

			List<ColourDataModel> colours = game.GetAllExistingColoursAsAList();
			Array colourTypes = Enum.GetValues(typeof(Common.ColourType));
			Assert.Equal(colourTypes.Length, colours.Count);
			for (int i = 0; i < colours.Count; i++)
				Assert.Equal(new Guid(Common.DescriptionToString((Common.ColourType)colourTypes.GetValue(i))), colours[i].modelID);

			Assert.Equal(new Guid(Common.CUP_ONE_GUID), game.CurrentCup.modelID);
			// Expects one race instance per listed race.
			Assert.Equal(game.CurrentCup.races.Count, game.CurrentCup.raceInstances.Count);
			Assert.True(game.CurrentCup.raceInstances.Count >= 3);
			Assert.Equal(new Guid(Common.CAR_ONE_GUID), game.CurrentCar);
			Assert.Equal(game.CurrentCup.races[0], game.CurrentRace.modelID);
			Assert.False(game.CurrentRace.isLocked);
			Assert.False(string.IsNullOrEmpty(game.CurrentRace.sceneName));
		}

		[Fact]
		public void MissingResourceMakesTheParserThrow()
		{
			Common.XML_REWARD_MODEL = "NoSuchModel";
			// Assert.Throws needs exactly Exception, not a subclass.
			Exception error = Assert.Throws<Exception>(() => new MelremexXMLParser());
			Assert.Contains("NoSuchModel", error.Message);
		}
	}
}
