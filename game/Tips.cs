/*
 * Picks one of seven fixed hint strings at random into the static currentTip, which stays empty
 * until GetRandomTip is first called.
 */
using System;
using BrakeToWinModel;

public class Tips{

	public static string currentTip = string.Empty;
	
	public static void GetRandomTip(){
		String[] tips = new String[7];
		
		tips[0] = "PUT THE CAR BACK ON THE TRACK USING THE TOP-LEFT RESET BUTTON";
		tips[1] = "HOLD DOWN THE BRAKE BUTTON TO SLOW DOWN YOUR CAR";
		tips[2] = "USE YOUR NITRO-BOOST BY HOLDING DOWN THE BOOST BUTTON";
		tips[3] = "POWER UP YOUR BOOST BAR BY SKIDDING THROUGH CORNERS";
		tips[4] = "BRAKE INTO A CORNER,\nBOOST OUT OF A CORNER";
		tips[5] = "SLOW DOWN BEFORE SHARP CORNERS AND POWER THROUGH THE TURNS";
		tips[6] = "CARS HAVE BETTER GRIP WHEN BOOSTING BUT LESS CONTROL";
		
	  	// Range with int arguments excludes the upper bound, so the index runs from 0 to 6.
	  	currentTip = tips[UnityEngine.Random.Range(0, tips.Length)];
	}
}
