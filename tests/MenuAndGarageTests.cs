/*
 * Builds the menu scene's screens from bare objects and drives the top bar, main menu, pop-ups,
 * garage, upgrades and colour shop through their public methods and message tokens. LoadPlayer
 * loads a profile and adds cash or XP. Restart clears the models with ModelLocator.Cleanup and
 * loads again, so any value still present afterwards was read back from the save. BuildGarage
 * stores the GarageController, the price label and the acceleration pip button in fields read by
 * Platform, BuyPanelSaysNotEnough and Item, so it must run before them. OpenGarage then switches
 * the menu state and waits for the screen to settle.
 */
using System;
using System.Collections.Generic;
using BrakeToWinModel;
using UnityEngine;
using Xunit;

namespace BrakeToWin.Tests
{
	/// <summary>Jobs 6 to 9: main menu and top bar, garage, upgrades, spray shop.</summary>
	public class MenuAndGarageTests : GameTest
	{
		/// <summary>
		/// These three fields are set by BuildGarage and stay null until it runs.
		/// </summary>
		GarageController garage;
		UILabel buyLabel;
		UIButton pipButton;

		/// <summary>A loaded player, the way the profile screen loads one.</summary>
		static void LoadPlayer(int cash = 0, int xp = 0)
		{
			LoadProfile();
			// Cash and XP are added only when positive, so the defaults leave the loaded profile
			// as the save holds it.
			if (cash > 0) PlayerResources.AddCash(cash);
			if (xp > 0) PlayerResources.AddXP(xp);
		}

		/// <summary>A new start of the game: fresh models, the profile picked again and read from its save.</summary>
		void Restart()
		{
			// The cleanup comes before the load so the state is read from the save rather than
			// kept in memory.
			ModelLocator.Cleanup();
			LoadPlayer();
		}

		static GameObject Prefab(string path, GameObject go)
		{
			// Registering the object makes it the one loaded under this Resources path; it is
			// returned so a field can be set inline.
			Resources.Register(path, go);
			return go;
		}

		static UIButton AlphaButton(Transform parent, string name)
		{
			// All three components go on the same named child, which is why later code reaches
			// AnimatedAlpha through GetComponent on the button.
			Part<UISprite>(name, parent);
			Part<AnimatedAlpha>(name, parent);
			return Part<UIButton>(name, parent);
		}

		/// <summary>The garage screen as the menu scene holds it, with a buy panel and acceleration pips.</summary>
		void BuildGarage()
		{
			MakeUICamera();
			// One spray-shop prefab per car, registered as prefabName_SprayShop, with a Body child
			// whose material colour the colour tests read.
			foreach (CarDataModel car in Game.GetAllExistingCarsAsAList())
			{
				GameObject prefab = Make(car.prefabName + "_SprayShop");
				prefab.AddComponent<Rigidbody>();
				Part<MeshRenderer>("Body", prefab.transform);
				// carBody lists the Body child, so a colour applied to the car reaches that
				// renderer.
				prefab.AddComponent<CarColourSettings>().carBody = new Transform[] { prefab.transform.Find("Body") };
				prefab.AddComponent<SprayShopCarBehaviours>();
				Resources.Register(car.prefabName + "_SprayShop", prefab);
			}

			// The Colour Item prefab holds apply and buy buttons, a name label and a Selected
			// sprite; garage.colourPrefab points at it below.
			GameObject item = Make("Colour Item");
			ColourSelectItem colourItem = item.AddComponent<ColourSelectItem>();
			colourItem.applyButton = AlphaButton(item.transform, "Apply");
			colourItem.buyButton = AlphaButton(item.transform, "Buy");
			colourItem.colorName = Part<UILabel>("Name", item.transform);
			colourItem.selected = Part<UISprite>("Selected", item.transform);
			Part<AnimatedAlpha>("Selected", item.transform);

			GameObject root = Inactive("Car Select Panel");
			Transform t = root.transform;
			root.AddComponent<UIPanel>();
			Part<UILabel>("XP Required", t);
			Part<Transform>("Right Side Anchor/Right Side Panel", t);
			foreach (string button in new[] { "Get In Button", "Down Button", "Up Button" })
				AlphaButton(t, button);
			t.Find("Get In Button").gameObject.AddComponent<GetInCarButton>();
			Part<UIPanel>("Colours", t);
			GameObject platform = Make("Platform", t);
			// The two position markers are the platform's first children, so cars placed later
			// start at child index 2 and Platform.childCount - 2 counts them.
			Make("Position A", platform.transform).transform.localPosition = new Vector3(0, 1, 0);
			Make("Position B", platform.transform).transform.localPosition = new Vector3(0, -1, 0);

			garage = root.AddComponent<GarageController>();
			garage.coloursGrid = Part<UIGrid>("Colours/Grid", t);
			garage.carPlatform = platform.transform;
			garage.carNameLabel = Part<UILabel>("Car Name", t);
			garage.colourPrefab = Prefab("Colour Item", item);
			garage.carPositions = new[] { platform.transform.GetChild(0).gameObject, platform.transform.GetChild(1).gameObject };
			garage.buttonPanel = Part<UIPanel>("Buttons", t);
			Make("Menu GUI").AddComponent<MenuGUIController>();

			Part<UIButton>("Upgrades/Acceleration/Button", t);
			UpgradePipManager pips = Part<UpgradePipManager>("Upgrades/Acceleration/Pips", t);
			pips.upgradeType = Common.UpgradeTypes.acceleration;
			pips.grid = Part<UIGrid>("Upgrades/Acceleration/Pips", t);
			pips.pipPrefab = Prefab("Pip", Make("Pip"));
			// Pips start with the empty sprite; tests count lit ones by the name
			// stat-pip-acceleration.
			pips.pipPrefab.AddComponent<UISprite>().spriteName = "stat-pip-empty";
			pips.garageController = garage;
			// pipButton is set as UIButton.current before an upgrade press, and its isEnabled
			// shows whether upgrades are allowed.
			pipButton = t.Find("Upgrades/Acceleration/Button").GetComponent<UIButton>();
			Part<UIWidget>("Upgrades", t);
			UpgradeGUI upgrades = Part<UpgradeGUI>("Upgrades", t);
			upgrades.upgradeTab = AlphaButton(t, "Upgrades Tab");
			upgrades.garageController = garage;

			Part<UIPanel>("Buy", t);
			BuyPanel buyPanel = Part<BuyPanel>("Buy/Panel", t);
			Part<UISprite>("Buy/Panel", t);
			Part<UIButton>("Buy/Panel", t);
			Part<AudioSource>("Buy/Panel", t);
			// The chained assignment gives the same label to the buy panel and the buyLabel field.
			// Its parent, Buy/Panel, holds the UIButton whose sprite BuyPanelSaysNotEnough reads.
			buyPanel.cashLabel = buyLabel = Part<UILabel>("Buy/Panel/Price", t);
			Make("Background").AddComponent<UISprite>().gameObject.AddComponent<ScreenBackgroundColour>();
			// The panel is activated last, so its controllers start with every field set.
			root.SetActive(true);
			Frames(1);
		}

		void OpenGarage()
		{
			// Switches to the garage and gives the screen half a second to settle.
			ChangeMenuState(GameSystem.GameMenuState.garage);
			Seconds(0.5f);
		}

		Transform Platform { get { return garage.carPlatform; } }

		bool BuyPanelSaysNotEnough
		{
			// True when the buy button's normal sprite name contains "not enough".
			get { return buyLabel.transform.parent.GetComponent<UIButton>().normalSprite.Contains("not enough"); }
		}

		// ---- Job 6: main menu and top bar ----

		TopBarController MakeTopBar()
		{
			GameObject bar = Inactive("Top Bar");
			Transform t = bar.transform;
			bar.AddComponent<UIPanel>();
			Part<UISlider>("XP Bar", t);
			Part<UISprite>("XP Bar/XP Icon", t);
			Part<UILabel>("XP Bar/XP Level", t);
			Part<UILabel>("XP Bar/XP Percentage", t);
			Part<UIWidget>("Wallet", t);
			Part<UISprite>("Wallet/Cash Icon", t);
			Part<UILabel>("Wallet/Cash Amount", t);
			Part<UILabel>("Races Complete Label", t);
			// The controller is added after all its children exist, so it finds them when it
			// starts.
			TopBarController controller = bar.AddComponent<TopBarController>();
			controller.backButton = Part<UISprite>("Back Button", t);
			bar.SetActive(true);
			return controller;
		}

		[Fact]
		public void MainMenuOpensScreensGoesBackAndRacesNow()
		{
			// 700 cash and race index 1 unlocked; once the menu starts, that race is expected to
			// be the current one.
			LoadPlayer(cash: 700);
			RaceFactory.GetRaceDataModel(Game.CurrentCup.races[1]).isLocked = false;
			UICamera uiCamera = MakeUICamera();
			TopBarController bar = MakeTopBar();
			HomePanelController home = MakeHomePanel();
			Transform rightPanel = home.transform.Find("Right Side Panel Anchor/Right Side Panel");
			Make("Menu GUI").AddComponent<MenuGUIController>();
			Seconds(0.5f);

			Assert.Equal(Game.CurrentCup.races[1], Game.CurrentRace.modelID);
			Assert.Equal("$700", Text(bar, "Wallet/Cash Amount"));
			Assert.Equal("LVL 0", Text(bar, "XP Bar/XP Level"));
			Assert.True(bar.gameObject.activeSelf);
			// On the main menu the right panel sits at x 0 and the home panel is fully shown.
			Assert.Equal(0f, rightPanel.localPosition.x);
			Assert.Equal(1f, home.GetComponent<UIPanel>().alpha);

			home.OpenCarSelect();
			Seconds(0.3f);
			Assert.Equal(GameSystem.GameMenuState.garage, Game.CurrentMenuState);
			// The garage slides the panel out to x 400, fades the home panel to 0, disables Change
			// Car and shows the back button.
			Assert.Equal(400f, rightPanel.localPosition.x);
			Assert.Equal(0f, home.GetComponent<UIPanel>().alpha);
			Assert.False(home.transform.Find("Change Car Button").GetComponent<UIButton>().isEnabled);
			Assert.Equal(1f, bar.backButton.alpha);

			bar.Back();
			Frames(2);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
			// Right after Back, touch input is off; half a second later it is back on, with the
			// panel at x 0.
			Assert.False(uiCamera.useTouch);
			Seconds(0.5f);
			Assert.True(uiCamera.useTouch);
			Assert.Equal(0f, rightPanel.localPosition.x);

			PlayerResources.AddCash(300);
			// The cash label animates from $700 to $1000 within 0.6 s.
			Send(Common.ANIMATE_CASH);
			Seconds(0.6f);
			Assert.Equal("$1000", Text(bar, "Wallet/Cash Amount"));

			// RaceNow moves to loadingForward, picks a tip from Game.tips and hides the top bar.
			home.RaceNow();
			Frames(1);
			Assert.Equal(GameSystem.GameMenuState.loadingForward, Game.CurrentMenuState);
			Assert.Contains(Game.GetCurrentTip(), Game.tips);
			Assert.False(bar.gameObject.activeSelf);
		}

		[Theory]
		[InlineData("mainMenu", false, "profile")]
		[InlineData("garage", false, "mainMenu")]
		[InlineData("raceSelect", false, "mainMenu")]
		[InlineData("settings", false, "mainMenu")]
		[InlineData("settings", true, "pauseMenu")]
		public void BackReturnsToTheScreenBefore(string fromName, bool inRace, string toName)
		{
			// The states are parsed from strings because the InlineData rows name them as text.
			GameSystem.GameMenuState from = Enum.Parse<GameSystem.GameMenuState>(fromName);
			GameSystem.GameMenuState to = Enum.Parse<GameSystem.GameMenuState>(toName);
			LoadPlayer();
			TopBarController bar = MakeTopBar();
			Frames(1);
			// Setting gameState makes Back from settings return to pauseMenu instead of mainMenu.
			if (inRace) Game.CurrentState = GameSystem.GameSystemState.gameState;
			ChangeMenuState(from);
			GameSystem.GameMenuState heard = from;
			// heard records the last MENU_STATE_CHANGE and starts at from. If Back sends nothing,
			// heard stays at from and the check fails whenever to differs.
			Messages.OnGenericMessage += m => { if (m.token == Common.MENU_STATE_CHANGE) heard = (GameSystem.GameMenuState)m.message; };

			bar.Back();

			Assert.Equal(to, Game.CurrentMenuState);
			Assert.Equal(to, heard);
		}

		[Fact]
		public void XpBarFillsAndRefillsOnLevelUp()
		{
			LoadPlayer(xp: 50);
			TopBarController bar = MakeTopBar();
			Frames(1);
			ChangeMenuState(GameSystem.GameMenuState.mainMenu);
			// 50 XP shows 50% at level 0.
			Assert.Equal("50%", Text(bar, "XP Bar/XP Percentage"));

			// This makes 175 XP in total. At 0.3 s the label still reads LVL 0; after 1.3 s it
			// reads LVL 1 at 50%, with the slider at 0.5.
			PlayerResources.AddXP(125);
			Send(Common.ANIMATE_XP);
			Seconds(0.3f);
			Assert.Equal("LVL 0", Text(bar, "XP Bar/XP Level"));
			Seconds(1f);

			Assert.Equal("LVL 1", Text(bar, "XP Bar/XP Level"));
			Assert.Equal("50%", Text(bar, "XP Bar/XP Percentage"));
			Assert.Equal(0.5f, bar.transform.Find("XP Bar").GetComponent<UISlider>().value, 3);
		}

		[Fact]
		public void NewTopLevelOwnsTheLastCarsColour()
		{
			LoadPlayer();
			Make("Menu GUI").AddComponent<MenuGUIController>();
			Frames(1);
			List<CarDataModel> cars = Game.GetAllExistingCarsAsAList();
			Guid lastColour = cars[cars.Count - 1].currentColour;
			Assert.False(Game.GetColourFromGuid(lastColour).isOwned);

			// A very large XP grant makes the last car's colour owned within the call itself, with
			// no frame advanced.
			PlayerResources.AddXP(100000);

			Assert.True(Game.GetColourFromGuid(lastColour).isOwned);
		}

		[Fact]
		public void CurtainFadesToBlackAndBack()
		{
			LoadPlayer();
			GameObject curtain = Make("Curtain");
			UIPanel panel = curtain.AddComponent<UIPanel>();
			curtain.AddComponent<CurtainController>();
			Frames(1);
			Assert.False(curtain.activeSelf);

			Send(Common.FADE, this);
			// After 1.5 fade times the panel is fully black; after 2 more it is clear again and
			// the curtain inactive.
			Seconds(Common.FADE_TIME * 1.5f);
			Assert.Equal(1f, panel.alpha);
			Seconds(Common.FADE_TIME * 2f);
			Assert.Equal(0f, panel.alpha);
			Assert.False(curtain.activeSelf);
		}

		/// <summary>The pop-up as the menu scene holds it, hidden by its own start.</summary>
		static ModalPopup MakeModal()
		{
			GameObject go = Inactive("Modal");
			go.AddComponent<UIPanel>();
			ModalPopup popup = go.AddComponent<ModalPopup>();
			popup.descriptionLabel = Part<UILabel>("Description", go.transform);
			popup.titleLabel = Part<UILabel>("Title", go.transform);
			popup.xLabel = Part<UILabel>("X", go.transform);
			popup.icon = Part<UISprite>("Icon", go.transform);
			popup.background = Part<UISprite>("Background", go.transform);
			popup.processingBackground = Part<UISprite>("Processing Background", go.transform);
			popup.processingIcon = Part<UISprite>("Processing Icon", go.transform);
			Part<Animation>("Processing Icon", go.transform);
			popup.closeButton = Part<UIButton>("Close", go.transform);
			Part<UIButtonMessage>("Close", go.transform);
			go.SetActive(true);
			// One frame runs the popup's own start, which hides it.
			Frames(1);
			return popup;
		}

		[Fact]
		public void ModalPopupShowsTheTypeAskedAndHides()
		{
			LoadPlayer();
			ModalPopup popup = MakeModal();
			GameObject go = popup.gameObject;
			Assert.False(go.activeSelf);

			// SHOW_MODAL takes the enum value as an int, and SET_DESCRIPTION fills the description
			// label.
			Send(ModalPopup.SHOW_MODAL, (int)ModalPopup.ModalType.purchaseSuccess);
			Send(ModalPopup.SET_DESCRIPTION, "paid");
			Assert.True(go.activeSelf);
			Assert.Equal("purchase success", popup.titleLabel.text);
			Assert.Equal("tick-icon", popup.icon.spriteName);
			// The close button is wired to send HideModal.
			Assert.Equal("HideModal", popup.closeButton.GetComponent<UIButtonMessage>().functionName);
			Assert.Equal("paid", popup.descriptionLabel.text);

			Send(ModalPopup.HIDE_MODAL);
			Assert.False(go.activeSelf);
			// HIDE_MODAL both hides the popup and clears the description.
			Assert.Equal("", popup.descriptionLabel.text);
		}

		[Fact]
		public void ModalIconShowsAgainAfterProcessing()
		{
			LoadPlayer();
			ModalPopup popup = MakeModal();
			Send(ModalPopup.SHOW_MODAL, (int)ModalPopup.ModalType.purchaseProcessing);
			// The processing type hides the icon at alpha 0, and a later success brings it back to
			// 1 without a hide in between.
			Assert.Equal(0f, popup.icon.alpha);

			Send(ModalPopup.SHOW_MODAL, (int)ModalPopup.ModalType.purchaseSuccess);

			Assert.Equal(1f, popup.icon.alpha);
		}

		[Fact]
		public void BackButtonComesBackWithTheMainMenu()
		{
			LoadPlayer();
			TopBarController bar = MakeTopBar();
			Frames(1);
			ChangeMenuState(GameSystem.GameMenuState.pauseMenu);
			// pauseMenu hides the back button, and a following mainMenu shows it and enables it
			// again.
			Assert.Equal(0f, bar.backButton.alpha);

			ChangeMenuState(GameSystem.GameMenuState.mainMenu);

			Assert.Equal(1f, bar.backButton.alpha);
			Assert.True(bar.backButton.enabled);
		}

		[Fact]
		public void CareerRaceSetsTheRaceModeBeforePreRace()
		{
			LoadPlayer();
			CareerPanel career = Make("Career Panel").AddComponent<CareerPanel>();
			List<Message> heard = Listen();

			career.Race();

			List<string> tokens = heard.ConvertAll(m => m.token);
			Assert.Equal(GameSystem.GameMenuState.preRace, Game.CurrentMenuState);
			// IndexOf gives each token's first occurrence, so SET_GAME_MODE must be sent before
			// the first menu state change.
			Assert.True(tokens.IndexOf(GameGUIController.SET_GAME_MODE) < tokens.IndexOf(Common.MENU_STATE_CHANGE));
		}

		[Fact]
		public void CarouselShrinksItemsOutwardOnBothSides()
		{
			GameObject card = Make("Card");
			card.AddComponent<UISprite>();
			Carousel carousel = Make("Carousel").AddComponent<Carousel>();
			carousel.prefab = card;
			// With five items and current at index 1, items 0 and 2 mirror each other in scale and
			// x. Items 3 and 4 keep getting smaller, further right and lower in depth.
			carousel.current = 1;

			carousel.PopulateList(new[] { "a", "b", "c", "d", "e" });

			Transform t = carousel.transform;
			Assert.Equal(t.GetChild(0).localScale, t.GetChild(2).localScale);
			Assert.Equal(-t.GetChild(0).localPosition.x, t.GetChild(2).localPosition.x);
			for (int i = 3; i < 5; i++)
			{
				Assert.True(t.GetChild(i).localScale.x < t.GetChild(i - 1).localScale.x);
				Assert.True(t.GetChild(i).localPosition.x > t.GetChild(i - 1).localPosition.x);
				Assert.True(t.GetChild(i).GetComponent<UISprite>().depth < t.GetChild(i - 1).GetComponent<UISprite>().depth);
			}
		}

		[Fact]
		public void AnnouncementShowsTheNumberThenFades()
		{
			LoadPlayer();
			GameObject go = Inactive("Announcement");
			UIPanel panel = go.AddComponent<UIPanel>();
			AnnouncementGUI announcement = go.AddComponent<AnnouncementGUI>();
			announcement.lapNumberSprite = Part<UISprite>("Number", go.transform);
			go.SetActive(true);
			Frames(1);

			ChangeMenuState(GameSystem.GameMenuState.race);
			Send(AnnouncementGUI.SHOW_ANNOUNCEMENT, 2);
			// SHOW_ANNOUNCEMENT with 2 shows the countdown-2 sprite on a fully shown, enabled
			// panel; after 1.2 s it is faded and disabled.
			Assert.Equal("countdown-2", announcement.lapNumberSprite.spriteName);
			Assert.Equal(1f, panel.alpha);
			Assert.True(panel.enabled);
			Seconds(1.2f);
			Assert.Equal(0f, panel.alpha);
			Assert.False(panel.enabled);
		}

		// ---- Job 7: garage ----

		[Fact]
		public void GarageBrowsesWrapsAndGetsIntoAnUnlockedCar()
		{
			LoadPlayer(xp: 100);
			List<CarDataModel> cars = Game.GetAllExistingCarsAsAList();
			BuildGarage();
			OpenGarage();
			UILabel xpRequired = garage.transform.Find("XP Required").GetComponent<UILabel>();
			UIButton getIn = garage.transform.Find("Get In Button").GetComponent<UIButton>();
			Assert.Equal(cars[0].name, garage.carNameLabel.text);
			Assert.Equal(new Color(200f / 255f, 62f / 255f, 62f / 255f, 1f), GameObject.Find("Background").GetComponent<UISprite>().color);
			// Right after opening, the platform holds one car besides its two markers.
			Assert.Equal(1, Platform.childCount - 2);

			Quaternion before = Platform.rotation;
			// Two MoveUp calls from the first car land on the last one, so browsing wraps past the
			// start of the list.
			garage.MoveUp();
			garage.MoveUp();
			CarDataModel last = cars[cars.Count - 1];
			Assert.Equal(last.modelID, garage.selectedCar);
			Assert.Equal(last.name, garage.carNameLabel.text);
			Assert.Equal("Unlocked at level " + last.salesData.xpToUnlock, xpRequired.text);
			Assert.True(xpRequired.gameObject.activeSelf);
			Assert.False(getIn.isEnabled);
			// Getting into a locked car is refused and the garage stays open.
			garage.GetIn();
			Assert.Equal(GameSystem.GameMenuState.garage, Game.CurrentMenuState);
			Seconds(1f);
			// After 1 s the platform has turned and still holds one car, now the last car's
			// showroom prefab, with its colour settings disabled.
			Assert.NotEqual(before, Platform.rotation);
			Assert.Equal(1, Platform.childCount - 2);
			Assert.StartsWith(last.prefabName + "_SprayShop", Platform.GetChild(2).name);
			Assert.False(Platform.GetChild(2).GetComponent<CarColourSettings>().enabled);

			// MoveDown from the last car wraps to cars[0], and a second one reaches cars[1], which
			// is unlocked at 100 XP: the XP label hides and Get In is enabled.
			garage.MoveDown();
			Seconds(1f);
			Assert.Equal(cars[0].modelID, garage.selectedCar);
			garage.MoveDown();
			Seconds(1f);
			Assert.False(xpRequired.gameObject.activeSelf);
			Assert.True(getIn.isEnabled);
			garage.GetIn();

			Assert.Equal(cars[1].modelID, Game.CurrentCar);
			Assert.Equal(GameSystem.GameMenuState.mainMenu, Game.CurrentMenuState);
			// cars[1] stays the current car after a reload from the save.
			Restart();
			Assert.Equal(cars[1].modelID, Game.CurrentCar);
		}

		[Fact]
		public void GarageCameraAndShowroomCarFollowTheGarage()
		{
			LoadPlayer();
			GameObject cameraObject = Inactive("Main Camera");
			Animation clips = cameraObject.AddComponent<Animation>();
			cameraObject.AddComponent<CameraMenuBehaviour>();
			cameraObject.AddComponent<CarRotationInputController>();
			cameraObject.SetActive(true);
			BuildGarage();
			OpenGarage();
			// The CarSetup clip runs forward in the garage and at speed -1, backward, when the
			// menu returns to the main screen.
			Assert.Equal(1f, clips["CarSetup"].speed);
			Transform car = Platform.GetChild(2);
			float heading = car.eulerAngles.y;

			// Pressing at x 200 and moving to x 100 drags 100 px left, which is expected to turn
			// the car 35° in yaw; the % 360 keeps the expected heading in range.
			Input.mousePosition = new Vector3(200, 0, 0);
			cameraObject.GetComponent<CarRotationInputController>().ButtonDown();
			Input.mousePosition = new Vector3(100, 0, 0);
			Frames(1);
			Assert.Equal((heading + 35f) % 360f, car.eulerAngles.y, 2);

			ChangeMenuState(GameSystem.GameMenuState.mainMenu);
			Assert.Equal(-1f, clips["CarSetup"].speed);
		}

		// ---- Job 8: upgrades ----

		[Fact]
		public void UpgradeIsPricedBoughtShownAndSaved()
		{
			LoadPlayer(cash: 1500);
			BuildGarage();
			OpenGarage();
			Transform pips = garage.transform.Find("Upgrades/Acceleration/Pips");
			// Five pips for the acceleration stat.
			Assert.Equal(5, pips.childCount);

			// UIButton.current is set to the acceleration button so UpgradePressed acts on that
			// stat.
			UIButton.current = pipButton;
			garage.transform.Find("Upgrades").GetComponent<UpgradeGUI>().UpgradePressed();
			garage.AccelerationBuyOptions();
			Assert.Equal(1f, buyLabel.transform.parent.parent.GetComponent<UIPanel>().alpha);
			// The first price is $1000, and 1500 cash covers it.
			Assert.Equal("$1000", buyLabel.text);
			Assert.False(BuyPanelSaysNotEnough);

			// 1500 - 1000 leaves 500 and raises the level to 2. The next price, $1500, is above
			// 500, so the panel says not enough; there are still five pips, two of them lit.
			garage.BuyUpgradeCash();
			Frames(1);
			CarDataModel car = CarFactory.GetCarDataModel(Game.CurrentCar);
			Assert.Equal(500, PlayerResources.GetCash());
			Assert.Equal(2, car.accelerationLevel);
			Assert.Equal("$1500", buyLabel.text);
			Assert.True(BuyPanelSaysNotEnough);
			Assert.Equal(5, pips.childCount);
			Assert.Equal(2, Array.FindAll(pips.GetComponentsInChildren<UISprite>(), s => s.spriteName == "stat-pip-acceleration").Length);

			// Cash and level both survive a reload from the save.
			Restart();
			Assert.Equal(500, PlayerResources.GetCash());
			Assert.Equal(2, CarFactory.GetCarDataModel(Game.CurrentCar).accelerationLevel);
		}

		[Fact]
		public void PriceRisesEachLevelAndNothingIsChargedAtTheTop()
		{
			LoadPlayer(cash: 10000);
			BuildGarage();
			OpenGarage();
			CarDataModel car = CarFactory.GetCarDataModel(Game.CurrentCar);
			// The step uses integer division, and the price for a level is min + step × level.
			// With a min of 500, a max of 2500 and five levels, for instance, the step is 500 and
			// levels 1 to 4 cost 1000, 1500, 2000 and 2500.
			int step = (car.salesData.cashRangeMax - car.salesData.cashRangeMin) / (car.boostList.Count - 1);
			garage.BoostBuyOptions();
			for (int level = 1; level < car.boostList.Count; level++)
			{
				int price = car.salesData.cashRangeMin + step * level;
				Assert.Equal("$" + price, buyLabel.text);
				int cash = PlayerResources.GetCash();
				garage.BuyUpgradeCash();
				Assert.Equal(cash - price, PlayerResources.GetCash());
				Assert.Equal(level + 1, car.boostLevel);
			}
			int left = PlayerResources.GetCash();

			// At the top level, one more buy charges nothing and the level stays at the list's
			// count.
			garage.BuyUpgradeCash();

			Assert.Equal(left, PlayerResources.GetCash());
			Assert.Equal(car.boostList.Count, car.boostLevel);
		}

		[Fact]
		public void PipsAreRedrawnInTheirGrid()
		{
			LoadPlayer();
			BuildGarage();
			UpgradePipManager pips = garage.transform.Find("Upgrades/Acceleration/Pips").GetComponent<UpgradePipManager>();
			// The pips are given a separate nested grid to check that the redraw fills the grid
			// currently assigned.
			pips.grid = Part<UIGrid>("Upgrades/Acceleration/Pips/Grid", garage.transform);
			OpenGarage();

			// After UPDATE_PIPS and 0.1 s, the grid holds five pips laid out left to right.
			Send(UpgradePipManager.UPDATE_PIPS, Common.UpgradeTypes.acceleration);
			Seconds(0.1f);

			Transform grid = pips.grid.transform;
			Assert.Equal(5, grid.childCount);
			for (int i = 1; i < 5; i++)
				Assert.True(grid.GetChild(i).localPosition.x > grid.GetChild(i - 1).localPosition.x);
		}

		static UIButton PointButton(Transform parent, string name)
		{
			Part<UILabel>(name + "/Label", parent);
			return Part<UIButton>(name, parent);
		}

		[Fact]
		public void CarListItemSellsNoLevelPastTheLast()
		{
			LoadPlayer(cash: 10000);
			CarDataModel car = CarFactory.GetCarDataModel(Game.CurrentCar);
			int top = car.accelerationList.Count;
			// All four stats start one level below the top.
			car.accelerationLevel = car.topSpeedLevel = car.gripLevel = car.brakeLevel = top - 1;
			GameObject go = Make("Car Item");
			CarGUIItem item = go.AddComponent<CarGUIItem>();
			item.nameLabel = Part<UILabel>("Name", go.transform);
			item.icon = Part<UISprite>("Icon", go.transform);
			item.accelSlider = Part<UISlider>("Accel", go.transform);
			item.topSpeedSlider = Part<UISlider>("Top Speed", go.transform);
			item.gripSlider = Part<UISlider>("Grip", go.transform);
			item.brakeSlider = Part<UISlider>("Brakes", go.transform);
			item.addAccelPoint = PointButton(go.transform, "Add Accel");
			item.addTopSpeedPoint = PointButton(go.transform, "Add Top Speed");
			item.addGripPoint = PointButton(go.transform, "Add Grip");
			item.addBrakesPoint = PointButton(go.transform, "Add Brakes");
			item.SetItemData(car);
			// The price is read from the accel button's label, so the label must hold a plain
			// integer.
			int price = int.Parse(Text(item, "Add Accel/Label"));

			// Two rounds of buying: the first lifts each stat to the top and the second must do
			// nothing, so exactly four prices are charged.
			for (int buy = 0; buy < 2; buy++)
			{
				item.AddAccel(null);
				item.AddTopSpeed(null);
				item.AddGrip(null);
				item.AddBrakes(null);
			}

			Assert.Equal(new[] { top, top, top, top }, new[] { car.accelerationLevel, car.topSpeedLevel, car.gripLevel, car.brakeLevel });
			Assert.Equal(10000 - 4 * price, PlayerResources.GetCash());
		}

		[Fact]
		public void TooLittleCashChargesNothing()
		{
			// 999 cash is below the grip price, so the buy leaves the cash and grip level 1
			// unchanged.
			LoadPlayer(cash: 999);
			BuildGarage();
			OpenGarage();

			garage.GripBuyOptions();
			Assert.True(BuyPanelSaysNotEnough);
			garage.BuyUpgradeCash();

			Assert.Equal(999, PlayerResources.GetCash());
			Assert.Equal(1, CarFactory.GetCarDataModel(Game.CurrentCar).gripLevel);
		}

		[Fact]
		public void LockedCarCannotBeUpgraded()
		{
			LoadPlayer(cash: 5000);
			BuildGarage();
			OpenGarage();
			garage.TopSpeedBuyOptions();
			// MoveDown selects a car that needs more XP than the player's level. Its pip button is
			// disabled, and a buy charges nothing and leaves topSpeedLevel at 1.
			garage.MoveDown();
			Seconds(1f);
			CarDataModel locked = CarFactory.GetCarDataModel(garage.selectedCar);
			Assert.True(locked.salesData.xpToUnlock > Game.GetPlayerLevel());
			Assert.False(pipButton.isEnabled);

			garage.TopSpeedBuyOptions();
			garage.BuyUpgradeCash();

			Assert.Equal(5000, PlayerResources.GetCash());
			Assert.Equal(1, locked.topSpeedLevel);
		}

		[Fact]
		public void CarUpgradeControllerChargesTheNextLevelsPriceNext()
		{
			LoadPlayer(cash: 3000);
			GameObject go = Inactive("Upgrade Panel");
			go.AddComponent<UIPanel>();
			CarUpgradeController upgrades = go.AddComponent<CarUpgradeController>();
			Part<UIPanel>("Colours", go.transform);
			upgrades.coloursGrid = Part<UIGrid>("Colours/Grid", go.transform);
			upgrades.buyButton = Part<UIPanel>("Buy Button", go.transform);
			go.SetActive(true);
			Frames(1);

			// Two brake buys at 1000 and then 1500 leave 3000 - 2500 = 500 and raise the level
			// from 1 to 3, which survives a reload.
			upgrades.BrakesBuyOptions();
			upgrades.BuyUpgradeCash();
			upgrades.BuyUpgradeCash();

			Assert.Equal(3000 - 1000 - 1500, PlayerResources.GetCash());
			Assert.Equal(3, CarFactory.GetCarDataModel(Game.CurrentCar).brakeLevel);
			Restart();
			Assert.Equal(3, CarFactory.GetCarDataModel(Game.CurrentCar).brakeLevel);
		}

		// ---- Job 9: spray shop ----

		ColourSelectItem Item(int index)
		{
			// Tests index grid children with positions taken from GetAllExistingColoursAsAList, so
			// the grid is expected in that order.
			return garage.coloursGrid.transform.GetChild(index).GetComponent<ColourSelectItem>();
		}

		[Fact]
		public void ColourIsBoughtAppliedAndSaved()
		{
			LoadPlayer(cash: 1000);
			List<ColourDataModel> colours = Game.GetAllExistingColoursAsAList();
			CarDataModel car = CarFactory.GetCarDataModel(Game.CurrentCar);
			Guid fitted = car.currentColour;
			// Picks the first colour that is not free and costs at most the 1000 on hand.
			int pick = colours.FindIndex(c => c.priceCash > 0 && c.priceCash <= 1000);
			ColourDataModel colour = colours[pick];
			BuildGarage();
			OpenGarage();

			garage.OpenColours();
			Frames(1);
			// One grid item per colour.
			Assert.Equal(colours.Count, garage.coloursGrid.transform.childCount);
			ColourSelectItem fittedItem = Item(colours.FindIndex(c => c.modelID == fitted));
			Assert.True(Game.GetColourFromGuid(fitted).isOwned);
			// The fitted colour is owned and its item shows the apply button.
			Assert.Equal(1f, fittedItem.applyButton.GetComponent<AnimatedAlpha>().alpha);
			Assert.Equal(colour.name, Item(pick).colorName.text);

			// UIButton.current tells BuyColour which item's buy button was pressed.
			UIButton.current = Item(pick).buyButton;
			Item(pick).BuyColour();
			Assert.Equal("$" + colour.priceCash, buyLabel.text);
			// Buying charges the price, marks the colour owned and fits it. The showroom car's
			// Body material then shows its r, g, b with alpha 1.
			garage.BuyColourCash();
			Frames(1);

			Assert.Equal(1000 - colour.priceCash, PlayerResources.GetCash());
			Assert.True(colour.isOwned);
			Assert.Equal(colour.modelID, car.currentColour);
			Color painted = Platform.GetChild(2).Find("Body").renderer.material.color;
			Assert.Equal(new Color(colour.r, colour.g, colour.b, 1), painted);

			// UseColour on the old item fits it again without charge. Reopening keeps one item per
			// colour and shows apply, not buy, on the bought one.
			fittedItem.UseColour();
			Assert.Equal(fitted, car.currentColour);
			garage.OpenColours();
			Frames(1);
			Assert.Equal(colours.Count, garage.coloursGrid.transform.childCount);
			Assert.Equal(1f, Item(pick).applyButton.GetComponent<AnimatedAlpha>().alpha);
			Assert.Equal(0f, Item(pick).buyButton.GetComponent<AnimatedAlpha>().alpha);

			// Ownership, the fitted colour and the cash all survive a reload.
			Restart();
			Assert.True(Game.GetColourFromGuid(colour.modelID).isOwned);
			Assert.Equal(fitted, CarFactory.GetCarDataModel(Game.CurrentCar).currentColour);
			Assert.Equal(1000 - colour.priceCash, PlayerResources.GetCash());
		}

		[Fact]
		public void ColourTooDearIsNotBought()
		{
			LoadPlayer(cash: 100);
			List<ColourDataModel> colours = Game.GetAllExistingColoursAsAList();
			// The first colour that costs more than the 100 on hand.
			int pick = colours.FindIndex(c => c.priceCash > 100);
			BuildGarage();
			OpenGarage();
			garage.OpenColours();
			Frames(1);

			UIButton.current = Item(pick).buyButton;
			Item(pick).BuyColour();
			Assert.True(BuyPanelSaysNotEnough);
			// The refused buy charges nothing and leaves the colour neither owned nor fitted.
			garage.BuyColourCash();

			Assert.Equal(100, PlayerResources.GetCash());
			Assert.False(colours[pick].isOwned);
			Assert.NotEqual(colours[pick].modelID, CarFactory.GetCarDataModel(Game.CurrentCar).currentColour);
		}
	}
}
