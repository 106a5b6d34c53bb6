using System;
using UnityEngine;

/// <summary>
/// This static class combines all event delegates from multiple monobehaviours into one place
/// </summary>
public static class EventManagerJavaScript
{
    /// setTopSpeedLimit action: Broadcast after Garage sliders values changed
    public delegate void TopSpeedLimitHandler(int val);
    /// <summary>
    /// Static events outlive scene loads. A MonoBehaviour that subscribes should unsubscribe, for
    /// example in OnDisable or OnDestroy. Otherwise the delegate list keeps a reference to the
    /// destroyed component, and later broadcasts still call into it.
    /// </summary>
    public static event TopSpeedLimitHandler onTopSpeedLimit;
    public static void BroadcastTopSpeedLimit(int val)
    {
        // With no subscribers the event field is null, so invoking it directly would throw a
        // NullReferenceException. Every Broadcast method in this class keeps this check for that
        // reason.
        if (onTopSpeedLimit != null)
        {
            // Handlers run synchronously, in the order they subscribed, before this method
            // returns. If one handler throws, the later handlers are skipped and the exception
            // reaches the broadcaster.
            onTopSpeedLimit(val);
        }
    }
        
    /// setBrakesLimit action: Broadcast after Garage sliders values changed
    public delegate void BrakesLimitHandler(int val);
    /// <summary>
    /// Subscribing the same handler twice adds it twice, so one broadcast calls it twice. One
    /// removal takes off only one of the copies.
    /// </summary>
    public static event BrakesLimitHandler onBrakesLimit;
    public static void BroadcastBrakesLimit(int val)
    {
        if (onBrakesLimit != null)
        {
            onBrakesLimit(val);
        }
    }

    /// setAccelerationLimit action: Broadcast after Garage sliders values changed
    public delegate void AccelerationLimitHandler(int val);
    public static event AccelerationLimitHandler onAccelerationLimit;
    public static void BroadcastAccelerationLimit(int val)
    {
        if (onAccelerationLimit != null)
        {
            onAccelerationLimit(val);
        }
    }

    /// setGripLimit action: Broadcast after Garage sliders values changed
    public delegate void GripLimitHandler(int val);
    public static event GripLimitHandler onGripLimit;
    public static void BroadcastGripLimit(int val)
    {
        if (onGripLimit != null)
        {
            onGripLimit(val);
        }
    }

    /// setBoostLimit action: Broadcast after Garage sliders values changed
    public delegate void BoostLimitHandler(int val);
    public static event BoostLimitHandler onBoostLimit;
    public static void BroadcastBoostLimit(int val)
    {
        if (onBoostLimit != null)
        {
            onBoostLimit(val);
        }
    }

    /// setKillCarVelocity action: Broadcast after Garage sliders values changed
    public delegate void KillCarVelocityHandler(bool val);
    /// <summary>
    /// This carries a bool, unlike the numeric limit events above it. Subscribers receive a flag,
    /// not a slider amount.
    /// </summary>
    public static event KillCarVelocityHandler onKillCarVelocity;
    public static void BroadcastKillCarVelocity(bool val)
    {
        if (onKillCarVelocity != null)
        {
            onKillCarVelocity(val);
        }
    }

    /// setAirDragIncrement action: Broadcast after Garage sliders values changed
    public delegate void AirDragIncrementHandler(float val);
    public static event AirDragIncrementHandler onAirDragIncrement;
    public static void BroadcastAirDragIncrement(float val)
    {
        if (onAirDragIncrement != null)
        {
            onAirDragIncrement(val);
        }
    }

    /// setFrictionDragIncrement action: Broadcast after Garage sliders values changed
    public delegate void FrictionDragIncrementHandler(float val);
    public static event FrictionDragIncrementHandler onFrictionDragIncrement;
    public static void BroadcastFrictionDragIncrement(float val)
    {
        if (onFrictionDragIncrement != null)
        {
            onFrictionDragIncrement(val);
        }
    }

    /// setBrakeForceIncrement action: Broadcast after Garage sliders values changed
    public delegate void BrakeForceIncrementHandler(float val);
    public static event BrakeForceIncrementHandler onBrakeForceIncrement;
    public static void BroadcastBrakeForceIncrement(float val)
    {
        if (onBrakeForceIncrement != null)
        {
            onBrakeForceIncrement(val);
        }
    }

    /// setMotorPeakIncrement action: Broadcast after Garage sliders values changed
    public delegate void MotorPeakIncrementHandler(float val);
    public static event MotorPeakIncrementHandler onMotorPeakIncrement;
    public static void BroadcastMotorPeakIncrement(float val)
    {
        if (onMotorPeakIncrement != null)
        {
            onMotorPeakIncrement(val);
        }
    }

    /// setMotorMaxIncrement action: Broadcast after Garage sliders values changed
    public delegate void MotorMaxIncrementHandler(float val);
    public static event MotorMaxIncrementHandler onMotorMaxIncrement;
    public static void BroadcastMotorMaxIncrement(float val)
    {
        if (onMotorMaxIncrement != null)
        {
            onMotorMaxIncrement(val);
        }
    }

    /// setForwardGripIncrement action: Broadcast after Garage sliders values changed
    public delegate void ForwardGripIncrementHandler(float val);
    public static event ForwardGripIncrementHandler onForwardGripIncrement;
    public static void BroadcastForwardGripIncrement(float val)
    {
        if (onForwardGripIncrement != null)
        {
            onForwardGripIncrement(val);
        }
    }

    /// setSideGripIncrement action: Broadcast after Garage sliders values changed
    public delegate void SideGripIncrementHandler(float val);
    /// <summary>
    /// The event is named with "Side", but its broadcaster is BroadcastSidedGripIncrement. Search
    /// for both spellings when tracing who raises or handles it.
    /// </summary>
    public static event SideGripIncrementHandler onSideGripIncrement;
    public static void BroadcastSidedGripIncrement(float val)
    {
        if (onSideGripIncrement != null)
        {
            onSideGripIncrement(val);
        }
    }

    /// setDistFromRacingLine action: Broadcast after Garage settings values changed
    public delegate void DistFromRacingLineHandler(float distance);
    /// <summary>
    /// The delegate parameter is named distance, while the broadcaster passes val. The value is
    /// forwarded unchanged either way.
    /// </summary>
    public static event DistFromRacingLineHandler onDistanceFromRacingLine;
    public static void BroadcastDistanceFromRacingLine(float val)
    {
        if (onDistanceFromRacingLine != null)
        {
            onDistanceFromRacingLine(val);
        }
    }

    /// setCoolDownIncrement action: Broadcast after Garage sliders values changed
    public delegate void CoolDownIncrementHandler(float val);
    public static event CoolDownIncrementHandler onCoolDownIncrement;
    public static void BroadcastCoolDownIncrement(float val)
    {
        if (onCoolDownIncrement != null)
        {
            onCoolDownIncrement(val);
        }
    }

    /// setToleranceIncrement action: Broadcast after Garage sliders values changed
    public delegate void ToleranceIncrementHandler(float val);
    public static event ToleranceIncrementHandler onToleranceIncrement;
    public static void BroadcastToleranceIncrement(float val)
    {
        if (onToleranceIncrement != null)
        {
            onToleranceIncrement(val);
        }
    }

    /// setPerformanceMaxIncrement action: Broadcast after Garage sliders values changed
    public delegate void PerformanceMaxIncrementHandler(float val);
    public static event PerformanceMaxIncrementHandler onPerformanceMaxIncrement;
    public static void BroadcastPerformanceMaxIncrement(float val)
    {
        if (onPerformanceMaxIncrement != null)
        {
            onPerformanceMaxIncrement(val);
        }
    }

    /// setCapacityIncrement action: Broadcast after Garage sliders values changed
    public delegate void CapacityIncrementHandler(float val);
    public static event CapacityIncrementHandler onCapacityIncrement;
    public static void BroadcastCapacityIncrement(float val)
    {
        if (onCapacityIncrement != null)
        {
            onCapacityIncrement(val);
        }
    }

    /// setEfficiencyIncrement action: Broadcast after Garage sliders values changed
    public delegate void EfficiencyIncrementHandler(float val);
    public static event EfficiencyIncrementHandler onEfficiencyIncrement;
    public static void BroadcastEfficiencyIncrement(float val)
    {
        if (onEfficiencyIncrement != null)
        {
            onEfficiencyIncrement(val);
        }
    }

    /// setRefillIncrement action: Broadcast after Garage sliders values changed
    public delegate void RefillIncrementHandler(float val);
    public static event RefillIncrementHandler onRefillIncrement;
    public static void BroadcastRefillIncrement(float val)
    {
        if (onRefillIncrement != null)
        {
            onRefillIncrement(val);
        }
    }

    ///Garage setting DownForceMultipler action: Broadcast after settings change value
    public delegate void DownForceMultiplierHandler(float val);
    /// <summary>
    /// Subscribers must attach to onDownForceMulitplier with this exact spelling. The delegate type
    /// and the broadcaster are spelled "Multiplier".
    /// </summary>
    public static event DownForceMultiplierHandler onDownForceMulitplier;
    public static void BroadcastDownForceMultiplier(float val)
    {
        if (onDownForceMulitplier != null)
        {
            onDownForceMulitplier(val);
        }
    }

    ///Garage setting CentreOfMass action: Broadcast after settings change value
    public delegate void CentreOfMassHandler(float val);
    public static event CentreOfMassHandler onCentreOfMass;
    public static void BroadcastCentreOfMass(float val)
    {
        if (onCentreOfMass != null)
        {
            onCentreOfMass(val);
        }
    }

    ///Garage setting setMotorPeakMin action: Broadcast after settings change value
    public delegate void MotorPeakMinHandler(float val);
    public static event MotorPeakMinHandler onMotorPeakMin;
    public static void BroadcastMotorPeakMin(float val)
    {
        if (onMotorPeakMin!= null)
        {
            onMotorPeakMin(val);
        }
    }
    
    ///Garage setting setMotorPeakMaxMin action: Broadcast after settings change value
    public delegate void MotorPeakMaxMinHandler(float val);
    public static event MotorPeakMaxMinHandler onMotorPeakMaxMin;
    public static void BroadcastMotorPeakMaxMin(float val)
    {
        if (onMotorPeakMaxMin != null)
        {
            onMotorPeakMaxMin(val);
        }
    }

    ///Garage setting setBoostMax action: Broadcast after settings change value
    public delegate void BoostMaxHandler(float val);
    public static event BoostMaxHandler onBoostMax;
    public static void BroadcastBoostMax(float val)
    {
        if (onBoostMax!= null)
        {
            onBoostMax(val);
        }
    }

    ///Garage setting setCarSpeedMax action: Broadcast after settings change value
    public delegate void CarSpeedMaxHandler(float val);
    public static event CarSpeedMaxHandler onCarSpeedMax;
    public static void BroadcastCarSpeedMax(float val)
    {
        if (onCarSpeedMax != null)
        {
            onCarSpeedMax(val);
        }
    }

    /// @HUD_Speedometer setSpeed action: Broadcast by SpeedValue
    public delegate void SpeedHandler(float speed);
    /// <summary>
    /// This may be raised every frame while driving. Keep handlers short, because each one adds to
    /// the broadcaster's frame cost.
    /// </summary>
    public static event SpeedHandler onSpeed;
    public static void BroadcastSpeed(float speed)
    {
        if (onSpeed != null)
        {
            onSpeed(speed);
        }
    }

    /// @Controls Brake action: Broadcast by CrossPlatformControls
    public delegate void BrakeHandler(bool brakeValue);
    public static event BrakeHandler onBrake;
    public static void BroadcastBrake(bool brakeValue)
    {
        if (onBrake != null)
        {
            onBrake(brakeValue);
        }
    }

    /// @Controls HandBrake action: Broadcast by CrossPlatformControls
    public delegate void HandBrakeHandler(bool handBrakeValue);
    public static event HandBrakeHandler onHandBrake;
    public static void BroadcastHandBrake(bool handBrakeValue)
    {
        if (onHandBrake != null)
        {
            onHandBrake(handBrakeValue);
        }
    }

    /// @Controls Boost action: Broadcast by CrossPlatformControls
    public delegate void BoostHandler(bool boostValue);
    public static event BoostHandler onBoost;
    public static void BroadcastBoost(bool boostValue)
    {
        if (onBoost != null)
        {
            onBoost(boostValue);
        }
    }

    /// @Controls Steer action: Broadcast by CrossPlatformControls
    public delegate void SteerHandler(float steerValue);
    /// <summary>
    /// Unlike most events here, this one has no "on" prefix. Subscribers attach to setSteer.
    /// </summary>
    public static event SteerHandler setSteer;
    public static void BroadcastSetSteer(float steerValue)
    {
        if (setSteer != null)
        {
            setSteer(steerValue);
        }
    }

    /// @Controls Skidding action: Broadcast by CrossPlatformControls
    public delegate void SkiddingHandler();
    /// <summary>
    /// This takes no payload, so a handler only learns that a skid was reported. It cannot tell how
    /// strong the skid was or whether it ended. onTarmacSkidding carries a bool for that.
    /// </summary>
    public static event SkiddingHandler onSkidding;
    public static void BroadcastSkidding()
    {
        if (onSkidding != null)
        {
            onSkidding();
        }
    }

    /// @Intro_Slider_Image_Switch action: Broadcast by Intro_Slider_Image_Switch
    public delegate void CarPopulateHandler();
    public static event CarPopulateHandler onCarPopulated;
    public static void BroadcastCarPopulated()
    {
        if (onCarPopulated != null)
        {
            onCarPopulated();
        }
    }

    /// @CameraPan setCameraTurnAngle action: Broadcast by ActivateCarCamera
    public delegate void CameraTurnHandler(float turnAngle);
    /// <summary>
    /// Like setSteer, this event has no "on" prefix. Subscribers attach to setTurnAngle.
    /// </summary>
    public static event CameraTurnHandler setTurnAngle;
    public static void BroadcastSetCameraTurnAngle(float turnAngle)
    {
        if (setTurnAngle != null)
        {
            setTurnAngle(turnAngle);
        }
    }

    /// @Intro_Slider_Image_Switch action: Broadcast by Garage
    public delegate void PathCreationHandler(Vector3[] path);
    /// <summary>
    /// Arrays are reference types. Every subscriber receives the same Vector3[] instance as the
    /// caller, so a handler that writes into it changes the path for the sender and for all later
    /// handlers.
    /// </summary>
    public static event PathCreationHandler onPathSet;
    public static void BroadcastPathSet(Vector3[] path)
    {
        // A null path is passed through as-is. This check only tests whether anyone is subscribed.
        if (onPathSet != null)
        {
            onPathSet(path);
        }
    }

    /// @TwoCar_ModeSelect_PreRaceStory CameraPan action: Broadcast by Intro_Slider_Image_Switch
    public delegate void PreRaceStoryHandler();
    public static event PreRaceStoryHandler onPreRaceStory;
    public static void BroadcastPreRaceStory()
    {
        if (onPreRaceStory != null)
        {
            onPreRaceStory();
        }
    }

    /// @Intro_Slider_Image_Switch action: Broadcast by Intro_Slider_Image_Switch
    public delegate void ModeSelectHandler();
    public static event ModeSelectHandler onModeSelect;
    public static void BroadcastModeSelect()
    {
        if (onModeSelect != null)
        {
            onModeSelect();
        }
    }

    /// @PreRace action: Broadcast by CameraMove
    public delegate void PreRaceHandler();
    public static event PreRaceHandler onPreRace;
    public static void BroadcastPreRace()
    {
        if (onPreRace != null)
        {
            onPreRace();
        }
    }

    /// @GameController resetCarToCheckpoint action: Broadcast by EnterExitArea
    public delegate void ResetCarHandler(Vector3 position, Quaternion rotation);
    /// <summary>
    /// Position and rotation are passed together so a handler can place the car in one step.
    /// Vector3 and Quaternion are structs, so each handler gets its own copy.
    /// </summary>
    public static event ResetCarHandler resetCarToCheckpoint;
    public static void BroadcastResetCarToCheckpoint(Vector3 position, Quaternion rotation)
    {
        // This tests for subscribers only. Nothing here checks the position or whether the
        // rotation is normalised.
        if (resetCarToCheckpoint != null)
        {
            resetCarToCheckpoint(position, rotation);
        }
    }

    /// @GameController resetCarToStart action: Broadcast by ControlsDemo
    public delegate void ResetCarToStartHandler();
    /// <summary>
    /// This differs from resetCarToCheckpoint: it carries no pose. Handlers must already know where
    /// the start is.
    /// </summary>
    public static event ResetCarToStartHandler resetCarToStart;
    public static void BroadcastResetCarToStart()
    {
        if (resetCarToStart != null)
        {
            resetCarToStart();
        }
    }

    /// @GameController setCheckpointRotation action: Broadcast by EnterExitArea
    public delegate void SetCheckPointHandler(Quaternion rotation);
    /// <summary>
    /// This sends only a rotation. A handler that needs a position for the checkpoint must get it
    /// through resetCarToCheckpoint or some other way.
    /// </summary>
    public static event SetCheckPointHandler setCheckpointRotation;
    public static void BroadcastSetCheckpointRotation(Quaternion rotation)
    {
        if (setCheckpointRotation != null)
        {
            setCheckpointRotation(rotation);
        }
    }

    /// @Pause setPause action: Broadcast by CrossPlatformControls (CPC)
    public delegate void PauseHandler(bool pauseValue);
    /// <summary>
    /// True and false are both sent through this one event. Handlers must act on the value rather
    /// than treat every call as a toggle.
    /// </summary>
    public static event PauseHandler onPause;
    public static void BroadcastPause(bool pauseValue)
    {
        if (onPause != null)
        {
            onPause(pauseValue);
        }
    }

    /// @Sound_FX toggleSoundFX action: Broadcast by SoundFX
    public delegate void SoundFXHandler(bool soundFXValue);
    /// <summary>
    /// True and false are both broadcast here, so handlers must read the flag rather than flip
    /// their own state.
    /// </summary>
    public static event SoundFXHandler onSoundFX;
    public static void BroadcastSoundFX(bool soundFXValue)
    {
        if (onSoundFX != null)
        {
            onSoundFX(soundFXValue);
        }
    }

    /// @IN_2CAR_HUD_Cards2 & @IN_2CAR_HUD setCarRabbitDot action: Broadcast by IN_Distance_To_Rabbit (ID)
    public delegate void CarRabbitDotHandler(float val);
    public static event CarRabbitDotHandler onCarRabbitDot;
    public static void BroadcastCarRabbitDot(float dotValue)
    {
        if (onCarRabbitDot != null)
        {
            onCarRabbitDot(dotValue);
        }
    }

    /// @2Car_Rabbit_Rotation setRabbitRotation action
    public delegate void RabbitRotationHandler(float rabitRotation);
    public static event RabbitRotationHandler onRabbitRotation;
    public static void BroadcastRabbitRotation(float rabbitRotation)
    {
        if (onRabbitRotation != null)
        {
            onRabbitRotation(rabbitRotation);
        }
    }

    /// @Car_Explosion startKillCarRagdoll action: Broadcast by Explode_Data (ED)
    public delegate void CarExplosionHandler(Transform ragDollTransform);
    /// <summary>
    /// The Transform is a Unity object reference and can be destroyed after the broadcast. Handlers
    /// that keep it should check it against null before later use.
    /// </summary>
    public static event CarExplosionHandler onCarExplosion;
    public static void BroadcastCarExplosion(Transform ragDollTransform)
    {
        // Nothing here checks the Transform. A null or destroyed transform reaches every handler
        // unchanged.
        if (onCarExplosion != null)
        {
            onCarExplosion(ragDollTransform);
        }
    }

    /// @CountDown_Start setCarFinishedExploding action
    public delegate void CarFinishedExplosionHandler();
    /// <summary>
    /// This event has no "Broadcast by" note, and it carries no payload. It only marks the moment
    /// an explosion is done.
    /// </summary>
    public static event CarFinishedExplosionHandler onCarFinishedExploding;
    public static void BroadcastCarFinishedExploding()
    {
        if (onCarFinishedExploding != null)
        {
            onCarFinishedExploding();
        }
    }

    /// @CountDown_Start setStartExplosion action: Broadcast by CD
    public delegate void StartExplosionHandler();
    public static event StartExplosionHandler onStartExplosion;
    public static void BroadcastStartExplosion()
    {
        if (onStartExplosion != null)
        {
            onStartExplosion();
        }
    }

    /// @IN_AirDrag setAirDrag action: Broadcast by Car setting CarDefaultSetup.OnDataContractSerialized()
    public delegate void AirDragHandler(float airDrag);
    public static event AirDragHandler onAirDrag;
    public static void BroadcastAirDrag(float airDrag)
    {
        if (onAirDrag != null)
        {
            onAirDrag(airDrag);
        }
    }

    /// @HUD_Game_Over setRaceFinished action: Broadcast on whenever the race has finished
    public delegate void RaceFinishedHandler();
    /// <summary>
    /// Handlers run before BroadcastRaceFinished returns. A handler that loads a scene or
    /// broadcasts another event nests that work inside this call.
    /// </summary>
    public static event RaceFinishedHandler onRaceFinished;
    public static void BroadcastRaceFinished()
    {
        if (onRaceFinished != null)
        {
            onRaceFinished();
        }
    }

    /// @CountDown_Start startRaceCountDown action: Broadcast on whenever the countdown starts
    public delegate void CountDownStartHandler();
    public static event CountDownStartHandler onCountDownStart;
    public static void BroadcastCountDownStart()
    {
        if (onCountDownStart != null)
        {
            onCountDownStart();
        }
    }

    /// @TwoCar_GameController onRaceRestarted action: Broadcast whenever the race has been restarted
    public delegate void RaceRestartedHandler();
    /// <summary>
    /// Restart handlers must put their own state back. This class stores no race state, so nothing
    /// is reset here.
    /// </summary>
    public static event RaceRestartedHandler onRaceRestarted;
    public static void BroadcastRaceRestarted()
    {
        if (onRaceRestarted != null)
        {
            onRaceRestarted();
        }
    }

    /// @HUD_Car_Health TarmacSkidding Action: Broadcast whenever the car is doing a Tarmac skid
    public delegate void OnTarmacSkiddingHandler(bool skidding);
    /// <summary>
    /// A bool lets a single event report both the start and the end of a tarmac skid.
    /// </summary>
    public static event OnTarmacSkiddingHandler onTarmacSkidding;
    public static void BroadcastTarmacSkidding(bool skidding)
    {
        if (onTarmacSkidding != null)
        {
            onTarmacSkidding(skidding);
        }
    }

    /// @HUD_Car_Health Speeding Action: Broadcast whenever the car is speeding
    public delegate void OnSpeedingHandler(float speedingValue);
    public static event OnSpeedingHandler onSpeeding;
    public static void BroadcastSpeeding(float speedingValue)
    {
        if (onSpeeding != null)
        {
            onSpeeding(speedingValue);
        }
    }

    /// @HUD_Car_Health KillSpeeding Action: Broadcast whenever the race has finished
    public delegate void KillSpeedingHandler();
    /// <summary>
    /// This takes no argument. It is separate from onSpeeding, so a handler that shows speeding has
    /// to clear it when this arrives.
    /// </summary>
    public static event KillSpeedingHandler onKillSpeeding;
    public static void BroadcastKillSpeeding()
    {
        if (onKillSpeeding != null)
        {
            onKillSpeeding();
        }
    }

    /// @Intro_Slider_Image_Switch GoToMenu Action: Broadcast whenever HUD_Buttons_MP or HUD_Game_Over is on the menus screen
    public delegate void GoToMenuHandler();
    /// <summary>
    /// Any screen that returns to the menu raises this same event. Handlers cannot tell which
    /// screen sent it.
    /// </summary>
    public static event GoToMenuHandler onGoToMenu;
    public static void BroadcastGoToMenu()
    {
        if (onGoToMenu != null)
        {
            onGoToMenu();
        }
    }

    /// @IN_Power_Availbale setSpinUp Action: Broadcast whenever Car boosts
    public delegate void SpinUpHandler(float val);
    /// <summary>
    /// onSpinUp and onCoolDown carry one float each. Pairs of handlers that track boost state must
    /// agree on what that float means, because nothing here limits its range.
    /// </summary>
    public static event SpinUpHandler onSpinUp;
    public static void BroadcastSpinUp(float val)
    {
        if (onSpinUp != null)
        {
            onSpinUp(val);
        }
    }

    /// @IN_Power_Availbale setCoolDown Action: Broadcast whenevr Car has been cooling after using a boost
    public delegate void CoolDownHandler(float val);
    public static event CoolDownHandler onCoolDown;
    public static void BroadcastCoolDown(float val)
    {
        if (onCoolDown != null)
        {
            onCoolDown(val);
        }
    }

    /// @Garage_Slider_Controller SetBoostSkidTolderance Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostSkidToleranceHandler(float val);
    /// <summary>
    /// Subscribers attach to onBoostSkidTolderance with this exact spelling. The broadcaster is
    /// named BroadcastBoostSkidTolerance.
    /// </summary>
    public static event BoostSkidToleranceHandler onBoostSkidTolderance;
    public static void BroadcastBoostSkidTolerance(float val)
    {
        if (onBoostSkidTolderance != null)
        {
            onBoostSkidTolderance(val);
        }
    }

    /// @Garage_Slider_Controller SetBoostPerformanceMax Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostPerformaceMaxHandler(float val);
    /// <summary>
    /// The event and delegate are spelled "Performace", while the broadcaster is
    /// BroadcastBoostPerformanceMax. Use the event name exactly when subscribing.
    /// </summary>
    public static event BoostPerformaceMaxHandler onBoostPerformaceMax;
    public static void BroadcastBoostPerformanceMax(float val)
    {
        if (onBoostPerformaceMax != null)
        {
            onBoostPerformaceMax(val);
        }
    }

    /// @Garage_Slider_Controller SetBoostCapacity Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostCapacityHandler(float val);
    public static event BoostCapacityHandler onBoostCapacity;
    public static void BroadcastBoostCapacity(float val)
    {
        if (onBoostCapacity != null)
        {
            onBoostCapacity(val);
        }
    }

    /// @Garage_Slider_Controller SetBoostEfficiency Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostEfficiencyHandler(float val);
    public static event BoostEfficiencyHandler onBoostEfficiency;
    public static void BroadcastBoostEfficiency(float val)
    {
        if (onBoostEfficiency != null)
        {
            onBoostEfficiency(val);
        }
    }

    /// @Garage_Slider_Controller BoostRefill Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostRefillHandler(float val);
    public static event BoostRefillHandler onBoostRefill;
    public static void BroadcastBoostRefill(float val)
    {
        if (onBoostRefill != null)
        {
            onBoostRefill(val);
        }
    }

    /// @Garage_Slider_Controller SetAccelerationSettings Action: Broadcast whenever Garage setting value is changed
    public delegate void AccelerationSettingsHandler(float val);
    /// <summary>
    /// The garage "Settings" events take floats, while the matching "Limit" events near the top of
    /// the class take ints. Handlers for the two families are not interchangeable.
    /// </summary>
    public static event AccelerationSettingsHandler onAccelerationSettings;
    public static void BroadcastAccelerationSettings(float val)
    {
        if (onAccelerationSettings != null)
        {
            onAccelerationSettings(val);
        }
    }

    /// @Garage_Slider_Controller SetTopSpeedSettings Action: Broadcast whenever Garage setting value is changed
    public delegate void TopSpeedSettingsHandler(float val);
    public static event TopSpeedSettingsHandler onTopSpeedSettings;
    public static void BroadcastTopSpeedSettings(float val)
    {
        if (onTopSpeedSettings != null)
        {
            onTopSpeedSettings(val);
        }
    }

    /// @Garage_Slider_Controller SetGripSettings Action: Broadcast whenever Garage setting value is changed
    public delegate void GripSettingsHandler(float val);
    public static event GripSettingsHandler onGripSettings;
    public static void BroadcastGripSettings(float val)
    {
        if (onGripSettings != null)
        {
            onGripSettings(val);
        }
    }

    /// @Garage_Slider_Controller SetBreakSettings Action: Broadcast whenever Garage setting value is changed
    public delegate void BrakeSettingsHandler(float val);
    /// <summary>
    /// The comment above says SetBreakSettings, but the event is named onBrakeSettings. Subscribe
    /// using the event name.
    /// </summary>
    public static event BrakeSettingsHandler onBrakeSettings;
    public static void BroadcastBrakeSettings(float val)
    {
        if (onBrakeSettings != null)
        {
            onBrakeSettings(val);
        }
    }

    /// @Garage_Slider_Controller SetBoostSettings Action: Broadcast whenever Garage setting value is changed
    public delegate void BoostSettingsHandler(float val);
    /// <summary>
    /// No Broadcast method here clamps, rounds or validates its argument. Each subscriber receives
    /// exactly the value the caller passed, including NaN or values outside the slider's range.
    /// </summary>
    public static event BoostSettingsHandler onBoostSettings;
    public static void BroadcastBoostSettings(float val)
    {
        if (onBoostSettings != null)
        {
            onBoostSettings(val);
        }
    }
}
