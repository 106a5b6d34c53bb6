/*
 * Relays developer-console tuning values between the scripts that set them and the scripts that
 * listen, through paired static events and broadcast methods. Each pair is a nested delegate type,
 * a static event that subscribers add handlers to, and a Broadcast method that runs every handler
 * synchronously on the caller's thread, in the order they were added. No value is stored, so a
 * broadcast made before anyone subscribes is lost. Because the events are static, a subscriber
 * stays referenced until it removes its handler.
 */
using UnityEngine;

public static class EventManagerDevConsole 
{

	public delegate void BoostSkidHandler(int val);
	public static event BoostSkidHandler onBoostSkidHandler;
	
	/// <summary>
	/// The null check is needed because an event with no handlers is null, and invoking it would
	/// throw a NullReferenceException. If one handler throws, the handlers after it are skipped and
	/// the exception reaches the caller. Every broadcaster below follows the same pattern.
	/// </summary>
	public static void BroadcastBoostSkid(int val)
	{
		if(onBoostSkidHandler!=null)
			onBoostSkidHandler (val);
	}

	/// <summary>
	/// Carries no argument, unlike onBoostSkidHandler above, which passes an int.
	/// </summary>
	public delegate void BoostSkidIncreaseHandler();
	public static event BoostSkidIncreaseHandler onBoostSkidIncrease;
	
	public static void BroadcastBoostSkidIncrease()
	{
		if(onBoostSkidIncrease!=null)
			onBoostSkidIncrease ();
	}
	
	public delegate void ReadyForAction  (bool IAMReady);
	public static event ReadyForAction onReadyForAction;
	
	public static void BroadcastReadyForAction(bool IAMReady)
	{
		if(onReadyForAction!=null)
			onReadyForAction(IAMReady);
	}

	public delegate void AirDragHandler  (float airDragValue);
	public static event AirDragHandler onSetAirDrag;
	
	public static void BroadcastSetAirDrag(float airDragValue)
	{
		if(onSetAirDrag!=null)
			onSetAirDrag(airDragValue);
	}

	public delegate void FrictionDragHandler  (float frictionDragValue);
	public static event FrictionDragHandler onSetFrictionDrag;
	
	public static void BroadcastSetFrictionDrag(float frictionDragValue)
	{
		if(onSetFrictionDrag!=null)
			onSetFrictionDrag(frictionDragValue);
	}

	public delegate void MotorMaxHandler  (float motorMaxValue);
	public static event MotorMaxHandler onSetMotorMax;
	
	public static void BroadcastSetMotorMax(float motorMaxValue)
	{
		if(onSetMotorMax!=null)
			onSetMotorMax(motorMaxValue);
	}

	public delegate void MotorPeakHandler  (float motorPeakValue);
	public static event MotorPeakHandler onSetMotorPeak;
	
	public static void BroadcastSetMotorPeak(float motorPeakValue)
	{
		if(onSetMotorPeak!=null)
			onSetMotorPeak(motorPeakValue);
	}

	/// <summary>
	/// The event is named onSidewaysDrift, without the Set prefix its broadcaster uses. Subscribers
	/// must use the event's own name, and the same applies to every event from here down to
	/// onBrakeMax.
	/// </summary>
	public delegate void SidewaysDriftHandler  (float sidewaysDriftValue);
	public static event SidewaysDriftHandler onSidewaysDrift;
	
	public static void BroadcastSetSidewaysDrift(float sidewaysDriftValue)
	{
		if(onSidewaysDrift!=null)
			onSidewaysDrift(sidewaysDriftValue);
	}

	public delegate void StaticFrictionHandler  (float staticFrictionValue);
	public static event StaticFrictionHandler onStaticFriction;
	
	public static void BroadcastSetStaticFriction(float staticFrictionValue)
	{
		if(onStaticFriction!=null)
			onStaticFriction(staticFrictionValue);
	}

	public delegate void FrontGripHandler  (float frontGripValue);
	public static event FrontGripHandler onFrontGrip;
	
	public static void BroadcastSetFrontGrip(float frontGripValue)
	{
		if(onFrontGrip!=null)
			onFrontGrip(frontGripValue);
	}

	public delegate void RearGripHandler  (float rearGripValue);
	public static event RearGripHandler onRearGrip;
	
	public static void BroadcastSetRearGrip(float rearGripValue)
	{
		if(onRearGrip!=null)
			onRearGrip(rearGripValue);
	}

	public delegate void BrakeForceHandler  (float brakeForceValue);
	public static event BrakeForceHandler onBrakeForce;
	
	public static void BroadcastSetBrakeForce(float brakeForceValue)
	{
		if(onBrakeForce!=null)
			onBrakeForce(brakeForceValue);
	}

	public delegate void BrakeBalanceHandler  (float brakeBalanceValue);
	public static event BrakeBalanceHandler onBrakeBalance;
	
	public static void BroadcastSetBrakeBalance(float brakeBalanceValue)
	{
		if(onBrakeBalance!=null)
			onBrakeBalance(brakeBalanceValue);
	}

	public delegate void BrakeMaxHandler  (float brakeMaxValue);
	public static event BrakeMaxHandler onBrakeMax;
	
	public static void BroadcastSetBrakeMax(float brakeMaxValue)
	{
		if(onBrakeMax!=null)
			onBrakeMax(brakeMaxValue);
	}

	/// <summary>
	/// Sends all eleven tuning values at once, as strings, in the same order as the eleven float
	/// events above. Every parameter is a string, so swapping two arguments still compiles but
	/// hands a value to handlers under the wrong name. Keep this delegate, the broadcaster and
	/// every call in step.
	/// </summary>
	public delegate void GetDevConsoleValuesHandler  (string airDragValue, string frictionDragValue, string motorMaxValue, string motorPeakValue,
	                                                  string sidewaysDriftValue, string staticFrictionValue, string frontGripValue, string rearGripValue,
	                                                  string brakeForceValue, string brakeBalanceValue, string brakeMaxValue);
	public static event GetDevConsoleValuesHandler onGetConsoleValues;
	
	public static void BroadcastGetConsoleValues(string airDragValue, string frictionDragValue, string motorMaxValue, string motorPeakValue,
	                                             string sidewaysDriftValue, string staticFrictionValue, string frontGripValue, string rearGripValue,
	                                             string brakeForceValue, string brakeBalanceValue, string brakeMaxValue)
	{
		// The strings are forwarded unchanged, so any number formatting is done by the caller
		// before it broadcasts.
		if(onGetConsoleValues!=null)
			onGetConsoleValues(airDragValue, frictionDragValue, motorMaxValue, motorPeakValue,
		                   sidewaysDriftValue, staticFrictionValue, frontGripValue, rearGripValue, brakeForceValue, brakeBalanceValue, brakeMaxValue);
	}

}
