/*
 * Holds the game's shared constants and the enums that carry IDs or labels. The constants include
 * message names, save-file paths, model-kind keys, sound and scene names, and item ID strings.
 * Several enums attach a GUID or a display label to each member through a Description attribute,
 * and DescriptionToString reads that text back by reflection. Context's Dispose clears the shared
 * ModelLocator state. CoroutineController only stores the behaviour handed to Initialise. Every
 * field is public static and not readonly, so it is set when the type initialises but any code can
 * reassign it later.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace BrakeToWinModel
{
	/// <summary>
	/// Most string fields here work as keys: the text is what senders, listeners and lookups
	/// compare. Changing a value changes what every user of that field must match, even though the
	/// field name stays the same.
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// Has no initialiser, so it starts at the float default of 0. Together with
		/// SOUND_MAX_VOLUME of 1.0 this gives a 0 to 1 volume range unless something assigns a new
		/// value.
		/// </summary>
		public static float SOUND_MIN_VOLUME;

		/// <summary>
		/// Ends in a slash, so relative request paths can be appended directly without adding a
		/// separator.
		/// </summary>
		public static string
			SERVER_PATH_PREFIX = "http://203.0.113.15:80/";

		/// <summary>
		/// Shared fade duration, used alongside the FADE and FADE_OUT names below.
		/// </summary>
		public static float
			FADE_TIME = 0.5f;

		public static string
			FADE = "fade";

		public static string
			FADE_OUT = "fadeOut";

		public static string
			PLAYER_UPDATED = "player updated";

		public static string
			SOUND_LEVELS_UPDATED = "sound levels updated";

		public static float
			SOUND_MAX_VOLUME = 1.0f;

		public static string
			NEW_LEVEL_FOR_PLAYER = "new level for player";

		public static string
			MENU_STATE_CHANGE = "menu state change";

		public static string
			PROFILE_STATE_CHANGE = "profile state change";

		public static string
			TRACKS_UNLOCKED = "tracks unlocked";

		public static string
			RACES_UNLOCKED = "races unlocked";

		/// <summary>
		/// Three profile IDs that pair by name with the ONE/TWO/THREE save paths and with the three
		/// Profiles enum members.
		/// </summary>
		public static string
			GAME_PROFILE_ONE_GUID = "4e75ac1f-798f-4927-8e72-0a7f1ce499f6";

		public static string
			GAME_PROFILE_TWO_GUID = "ad504e0f-27d0-4204-9a22-aedf594ba423";

		public static string
			GAME_PROFILE_THREE_GUID = "54f2bfd6-e034-41bb-9523-0255a3afdd74";

		//Save path configuration
		public static string
			GAME_PROFILE_ONE_PATH = "/BrakeToWinData.cjc";

		/// <summary>
		/// Each save path starts with a slash so it can be appended straight onto a base directory
		/// string. The ALL path names one combined file beside the three per-profile files.
		/// </summary>
		public static string
			GAME_PROFILE_TWO_PATH = "/BrakeToWinDataSecond.cjc";

		public static string
			GAME_PROFILE_THREE_PATH = "/BrakeToWinDataThird.cjc";

		public static string
			GAME_PROFILE_ALL_PATH = "/BrakeToWinDataMain.cjc";

		//models
		public static string
			XML_CAR_MODEL = "CarModel";

		/// <summary>
		/// Keys naming model kinds in the XML data. The string, not the field name, is what has to
		/// match the data.
		/// </summary>
		public static string
			XML_COLOUR_MODEL = "ColourModel";

		public static string
			XML_CUP_MODEL = "CupModel";

		public static string
			XML_TRACK_MODEL = "TrackModel";

		public static string
			XML_COIN_MODEL = "CoinModel";

		public static string
			XML_COINS_MODEL = "CoinsGUIDModel";

		public static string
			XML_CAREER_MODEL = "CareerModel";

		public static string
			XML_CHALLENGE_MODEL = "ChallengeModel";

		public static string
			XML_PLAYER_LEVEL_MODEL = "PlayerLevelModel";

		public static string
			XML_REWARD_MODEL = "RewardModel";

		public static string
			XML_TUTORIAL_MODEL = "TutorialModel";

		public static string
			XML_RACE_MODEL = "RaceModel";

		//cups
		public static string
			CUP_ONE_GUID = "f209561d-0a9c-46ab-9f56-8537741ba1f3";

		public static string
			CUP_TWO_GUID = "a60f4287-5391-4acc-a594-eee97e6bea7d";

		//player currency
		public static string
			PLAYERGUID = "c78b23d5-7665-4df0-8880-2c78acad75f1";

		/// <summary>
		/// These IDs are strings, while CoinFactory keys its cache by Guid. Callers must therefore
		/// convert a string to a Guid before looking up a coin model.
		/// </summary>
		public static string
			COINS_GUID =  "eef9d2f7-06b7-468d-bdba-dd8b56501beb";

		public static string
			COIN_10_GUID = "0e3cd883-8257-4c0e-8933-fa88aca2bf50";

		public static string
			COIN_25_GUID = "2b77be66-2596-47ae-bdb0-a553af2051fe";

		public static string
			COIN_50_GUID = "cb24c260-a387-4dee-806c-325caf80f71c";

		public static string
			COIN_100_GUID = "f8b87493-4448-47dd-aea9-2a95325771e6";

		//car menu states
		public static string
			CAR_MENU_OPENED = "car menu opened";

		public static string
			CAR_MENU_CLOSED = "car menu closed";

		//model guids
		//cars
		public static string
			CAR_ONE_GUID = "2f987478-bcaf-4a86-96d6-1ebb7714244d"; // semi truck

		/// <summary>
		/// The nine car ID strings are identical to the Description text of CarType.carOne to
		/// carNine. For example, DescriptionToString(CarType.carTwo) returns the same text as
		/// CAR_TWO_GUID, so an edit here must be mirrored in the enum.
		/// </summary>
		public static string
			CAR_TWO_GUID = "bf9fb77f-bfa3-4931-bb3e-63628e4d6f6f"; // car

		public static string
			CAR_THREE_GUID = "353596fb-ca61-4f63-9b82-3319cfd8a3f6"; // bus

		public static string
			CAR_FOUR_GUID = "4e7e87ce-fe25-41fd-b016-0c8d7a9e3517"; // forklift

		public static string
			CAR_FIVE_GUID = "f7cc0048-09e0-40f7-8474-17f417345fe0"; // diggy

		public static string
			CAR_SIX_GUID = "d13d3ee7-cd4a-45c6-96f4-d4282c1393d9"; // caterpillar

		public static string
			CAR_SEVEN_GUID = "4b86c946-1f56-4342-93df-bfa65a4766b5"; // crane

		public static string
			CAR_EIGHT_GUID = "9700eab3-d0c6-47d9-893e-0937084bbfe9"; // monster truck

		public static string
			CAR_NINE_GUID = "19213217-9092-447c-8c59-c2d718afebfa"; // truck

		//sounds
		public static string
			SOUND_TRACK_01 = "BTW1 Full";

		/// <summary>
		/// Sound names are looked up by their text, so the spaces and letter case inside each
		/// string are part of the key.
		/// </summary>
		public static string
			SOUND_TRACK_02 = "BTW2 Full";

		public static string
			SOUND_TRACK_03 = "BTW3 Full";

		public static string
			SOUND_TRACK_04 = "BTW4 Full";

		public static string
			SOUND_END_OF_RACE_01 = "End Race 1";

		public static string
			SOUND_SPLASH_01 = "Splash 1";

		public static string
			SOUND_SPLASH_02 = "Splash 2";

		public static string
			SOUND_BALL_BOUNCE_01 = "ball_bounce";

		public static string
			SOUND_BLIP_SELECT_01 = "Blip_Select";

		public static string
			SOUND_BLIP_SELECT_03 = "Blip_Select3";

		public static string
			SOUND_CLICK_01 = "click";

		public static string
			SOUND_CRATE_BREAK_01 = "crate-break";

		public static string
			SOUND_CRATE_SMASH_01 = "crate-smash";

		public static string
			SOUND_FAR_EXPLOSION_01 = "FarExplosionA";

		public static string
			SOUND_FAR_EXPLOSION_02 = "FarExplosionB";

		public static string
			SOUND_FIRE_01 = "fire";

		public static string
			SOUND_FIREWORKS_01 = "fireworks";

		public static string
			SOUND_KUNG_FU_PUNCH_01 = "kungfupunch";

		public static string
			SOUND_KUNG_FU_PUNCH_02 = "kungfupunch-old1";

		public static string
			SOUND_LAP_COMPLETE_01 = "LapComplete";

		public static string
			SOUND_NEAR_EXPLOSION_01 = "NearExplosionA";

		public static string
			SOUND_NEAR_EXPLOSION_02 = "NearExplosionB";

		public static string
			SOUND_RESET_CAR_01 = "ResetCar";

		public static string
			SOUND_SUPREME_VICTORY_01 = "Supremem Victory";

		//tracks
		public static string
			TRACK_ONE_GUID = "f524923c-14e4-4756-ac7b-93492c01c907";

		public static string
			TRACK_TWO_GUID = "db949850-0181-40c8-8cf3-67f26a6b5451";

		public static string
			TRACK_THREE_GUID = "907d0f06-0efd-4dcd-bef3-2eb479d9f372";

		public static string
			TRACK_FOUR_GUID = "54390179-dac9-4136-866f-6facae1fef42";

		public static string
			TRACK_FIVE_GUID = "668aa39b-8993-4cde-a2eb-fa232bab86f3";

		public static string
			TRACK_SIX_GUID = "082fbdea-d74a-48d0-8b73-f4d7d44e7272";

		public static string NULL_GUID = "00000000-0000-0000-0000-000000000000";

		//file system
		public static string
			PLAYER_FREEZE_FILENAME = "frozenPlayerData";

		//notifications
		//notifications sent to this script
		public static string
			GAME_FREEZE = "Game frozen";

		//scenes
		public static string
			MENU_SCENE_NAME = "MenuScene2";

		public static string
			END_GAME_SCENE_NAME = "End_Game";

		/// <summary>
		/// Sizes for leaderboard retrieval: 3 entries from the top ranks and 10 from the lower
		/// ranks.
		/// </summary>
		public static int
			TOP_RANKS_TO_RETRIEVE = 3;

		public static int
			LOW_RANKS_TO_RETRIEVE = 10;

		public static string
			CAR_CONFIGURED = "car is configured";

		//RaceTimer notifications
		public static string
			LAP_END = "The car crossed the finish line";

		public static string
			TIMES_UPDATED = "Times updated on timer";

		public static string
			RACE_ENDED = "Race has ended";

		public static string RESTART_RACE = "Restart Race";
		public static string
			ACTIVATE_FINISH_LINE = "Activates finish line";

		//ghost notifications
		public static string
			GHOST_GENERATED = "Path generated";

		public static string
			GHOST_UPDATED = "Path updated";

		public static string GHOST_PATH_GENERATED = "Ghost path generated";
		public static string PLAYER_CONFIGURED = "Player is configured";
		public static string BEST_RACE_TIME_UPDATED = "Best race time was updated";
		public static string BEST_LAP_TIME_UPDATED = "Best lap time was updated";

		//carSkidding notifications
		public static string
			CAR_SKIDDING = "Car is skidding";

		public static string BRAKE_PRESSED = "The brake was pressed";
		public static string BOOST_PRESSED = "The boost was pressed";
		public static string CAMERA_TURN_ANGLE = "The angle the camera turns";

		public static string CAR_EXPLODE = "Car Explosion";
		public static string DEPLOY_FIREWORKS = "Deploy Fireworks";

		public static string GAME_SETTINGS_GUID = "5a82d432-edff-4953-81d4-9429aa716cac";
		public static string PLAYER_PREFS_FULL = "ran out of space in player prefs";

		public static string PLAYER_PREFS_NOT_FOUND = "couldn't find player prefs";

		public static string GLOBAL_LEADERBOARD = "com.melremex.braketowin.explay.racetime.global";

		public static int
			BASE_UPGRADE_PRICE = 750;

		//EveryPlayMessages

		public static string EVERYPLAY_BUTTON_TOGGLE = "ToggleEveryPlayButton";

		// GameMode
		public static string GAME_MODE_SET = "gameModeSet";

		public static string GAME_MODE_COLLECTIBLE = "gameModeCollectible";

		public static string GAME_MODE_CAREER = "gameModeCareer";

		public static string GAME_MODE_CHALLENGE = "gameModeChallenge";

		public static string GAME_MODE_PRACTICE = "gameModePractice";

		public static string GAME_MODE_RACE = "gameModeRace";

		/// <summary>
		/// These five strings equal the Description GUIDs of ColourType.colourOne to colourFive,
		/// not those of the defaultOne to defaultThree members.
		/// </summary>
		public static string COLOUR_ONE_GUID = "4e9b62b9-9b05-446d-b11f-3e127512cc61";  // Default Olive
		public static string COLOUR_TWO_GUID = "0706a57d-7221-4d2b-9c59-5b82b8343eef";  // Default Sea Foam
		public static string COLOUR_THREE_GUID = "06be6e67-cac7-43ac-b864-600c40d5b001";  // Default Violet
		public static string COLOUR_FOUR_GUID = "bb543038-bb35-4d3d-8f0c-668350fe8ea2";  // Default Tangerine
		public static string COLOUR_FIVE_GUID = "52b01a12-e9d7-4aa1-b8cd-71f0541bc26d";  // Default Silver

		//PURCHASING MESSAGES
		public static string PURCHASE_CANCELED = "purchaseCanceled";

		public static string PURCHASE_FAILED = "purchaseFailed";

		public static string PURCHASE_SUCCESSFUL = "purchaseSuccess";
		public static string PURCHASE_LIST_SUCCESS = "purchaseListSuccess";
		public static string ANIMATE_CASH = "animateCash";
		public static string ANIMATE_XP = "animateXP";
		public static string CREATE_PROFILE = "createProfile";
		public static string DELETE_PROFILE = "deleteProfile";
		public static string SELECT_PROFILE = "selectProfile";
		public static string SWITCHING_PROFILE = "switchingProfile";

		/// <summary>
		/// Finds the public field whose name equals val.ToString() and returns the first
		/// DescriptionAttribute text on it, or an empty string if it has none. For example,
		/// UpgradeTypes.topspeed gives the field "topspeed", so the result is "Top Speed". If a
		/// value has no named member, such as an out-of-range cast, ToString yields digits,
		/// GetField returns null and the call throws. A null val throws at GetType.
		/// </summary>
		public static string DescriptionToString<T> (T val)
		{
			// Passing false skips inherited attributes. The array cast depends on
			// GetCustomAttributes returning an array typed as the requested attribute type.
			DescriptionAttribute[] attributes =
				(DescriptionAttribute[])val.GetType ().GetField (val.ToString ())
					.GetCustomAttributes (typeof(DescriptionAttribute), false);
			return attributes.Length > 0 ? attributes [0].Description : string.Empty;
		}

		public enum CupType
		{
			//Windy Desert
			desert = 0,
		}

		/// <summary>
		/// Values 0 to 2 line up by name with the profile GUID and path fields. The Description
		/// text is the display name returned by DescriptionToString.
		/// </summary>
		public enum Profiles
		{
			[Description("Profile One")]
			profileOne = 0,

			[Description("Profile Two")]
			profileTwo = 1,

			[Description("Profile Three")]
			profileThree = 2
		}

		/// <summary>
		/// These members have no explicit values, so they number 0 to 4 in declaration order and
		/// reordering them renumbers them. Its reset_car member is a different value from
		/// GameSoundType.reset_car.
		/// </summary>
		public enum GUISoundType
		{
			click_01,
			servo_slide_back,
			servo_slide_forward,
			start_engine_01,
			reset_car,
		}

		/// <summary>
		/// Explicit values keep these numbers stable if members are reordered.
		/// </summary>
		public enum GameSoundType
		{
			reset_car = 0,
			PreRaceCountdown = 1,
			crash_04 = 2,
		}

		/// <summary>
		/// Here the Description attributes hold display labels rather than IDs, so
		/// DescriptionToString yields text such as "Brakes".
		/// </summary>
		public enum UpgradeTypes
		{
			[Description("Acceleration")]
			acceleration = 0,

			[Description("Top Speed")]
			topspeed = 1,

			[Description("Brakes")]
			brakes = 2,

			[Description("Grip")]
			grip = 3,

			[Description("Boost")]
			boost = 4
		}

		/// <summary>
		/// Each Description holds a car ID string. carOne to carNine repeat CAR_ONE_GUID to
		/// CAR_NINE_GUID, while carTen's ID has no matching constant.
		/// </summary>
		public enum CarType
		{
			[Description("2f987478-bcaf-4a86-96d6-1ebb7714244d")]
			carOne = 0,

			[Description("bf9fb77f-bfa3-4931-bb3e-63628e4d6f6f")]
			carTwo = 1,

			[Description("353596fb-ca61-4f63-9b82-3319cfd8a3f6")]
			carThree = 2,

			[Description("4e7e87ce-fe25-41fd-b016-0c8d7a9e3517")]
			carFour = 3,

			[Description("f7cc0048-09e0-40f7-8474-17f417345fe0")]
			carFive = 4,

			[Description("d13d3ee7-cd4a-45c6-96f4-d4282c1393d9")]
			carSix = 5,

			[Description("4b86c946-1f56-4342-93df-bfa65a4766b5")]
			carSeven = 6,

			[Description("9700eab3-d0c6-47d9-893e-0937084bbfe9")]
			carEight = 7,

			[Description("19213217-9092-447c-8c59-c2d718afebfa")]
			carNine = 8,

			[Description("498501ce-8e8a-40e8-baf7-fea3f2f5ea62")]
			carTen = 9
		}

		/// <summary>
		/// Descriptions hold colour IDs. Members 0 to 2 are marked as defaults and 3 onward as
		/// purchasable, and only colourOne to colourFive have matching constants.
		/// </summary>
		public enum ColourType
		{
			//default colours
			[Description("b55104f8-2936-4ddb-859f-a688593d66d7")]
			defaultOne = 0,  // Default White

			[Description("01e53abf-77b3-4892-a0c5-b519b0a0f2ad")]
			defaultTwo = 1,  // Default Offwhite

			[Description("c404c33f-92ed-40fc-b307-dcc079e0bb0c")]
			defaultThree = 2,  // Default Black

			//purchasable colours
			[Description("4e9b62b9-9b05-446d-b11f-3e127512cc61")]
			colourOne = 3,  // Olive
			[Description("0706a57d-7221-4d2b-9c59-5b82b8343eef")]
			colourTwo = 4,  // Sea Foam
			[Description("06be6e67-cac7-43ac-b864-600c40d5b001")]
			colourThree = 5,  // Violet
			[Description("bb543038-bb35-4d3d-8f0c-668350fe8ea2")]
			colourFour = 6,  // Tangerine
			[Description("52b01a12-e9d7-4aa1-b8cd-71f0541bc26d")]
			colourFive = 7,  // Silver
			[Description("26fae2d9-0bb2-4eb6-b2f3-53303deb0027")]
			colourSix = 8,
			[Description("3613aa0d-9dd9-472a-a7a2-c6ecce87857a")]
			colourSeven = 9,
			[Description("bf1a5d96-b961-4265-8fef-c303b3dcfb51")]
			colourEight = 10,
			[Description("44746447-de11-4fb2-b8a6-8112de0d54ee")]
			colourNine = 11,
			[Description("4adc8a7c-dbb0-4321-9c72-9eac1618626e")]
			colourTen = 12,
			[Description("9ee79d8e-0b7a-4349-9256-7e938c3bd6e8")]
			colourEleven = 13,
			[Description("9159dfab-661d-446c-8bbf-8ad55fc2ccdd")]
			colourTwelve = 14,

			[Description("2ab2e7bc-5673-424d-bfe1-27939289715a")]
			colourThirteen = 15,
			[Description("69cb5882-85a2-4c67-944d-587a3b670110")]
			colourFourteen = 16,
			[Description("6294a8f4-e421-4a98-b048-02b5962c66c9")]
			colourFifteen = 17,
			[Description("34e8eb74-5064-44d8-bd1e-57f4237aab2d")]
			colourSixteen = 18,
			[Description("e830af41-bd39-481c-ad2d-46b41df69f48")]
			colourSeventeen = 19,
			[Description("cb979e47-98b9-4509-a2ba-df7bff28bb95")]
			colourEighteen = 20,
			[Description("364e4a83-a1c0-4f91-b6ff-5a0040089764")]
			colourNineteen = 21,
			[Description("14a6eec4-05c0-4f84-a621-69aeac1eb047")]
			colourTwenty = 22,
			[Description("722dfa61-b645-4130-844c-914f04f4d05d")]
			colourTwentyOne = 23,
			[Description("56d801ce-54de-4f7b-904b-eac81bd4517c")]
			colourTwentyTwo = 24,
			[Description("f64dcccf-ae94-4993-a0ae-ea9706e5c1d7")]
			colourTwentyThree = 25,
			[Description("4448a087-561d-481f-b65e-8a3816867b22")]
			colourTwentyFour = 26,
			[Description("8f7ee0e1-15cc-4037-b83a-86d0f6d87bac")]
			colourTwentyFive = 27,
			[Description("065eb9f9-cbbb-48ac-849a-944bf15633a1")]
			colourTwentySix = 28
		};
	}

	/// <summary>
	/// Disposing a Context resets the model locator, so wrapping it in a using block ties model
	/// lifetime to that scope. The static hasPlayedBefore is not touched and survives disposal.
	/// </summary>
	class Context : IDisposable
	{
		public static bool hasPlayedBefore = false;

		public Context ()
		{
		}

		public void Dispose ()
		{
			// A static call, so disposing any one Context clears the shared model state for all
			// code, not just this instance's.
			ModelLocator.Cleanup ();
		}
	}
}

/// <summary>
/// Just a holder: coroutineController stays null until Initialise is called with the launching
/// behaviour.
/// </summary>
public class CoroutineController
{
	public LaunchContextBehaviour coroutineController;

	public CoroutineController ()
	{
	}

	public void Initialise (LaunchContextBehaviour parent)
	{
		coroutineController = parent;
	}
}
