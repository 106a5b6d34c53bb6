/*
 * Replaces this component with the current car. It loads the prefab named in the cached
 * CarDataModel, records the spawn pose for CheckpointManager and instantiates the car. It then
 * copies level-based tuning into the car's PlayerCar, broadcasts that the car is populated, and
 * stores the instance in the registry.
 */
using System;
using UnityEngine;
using BrakeToWinModel;

public class CarPropertyInjectionBehaviour : MonoBehaviour
{
	private GameObject carInstance;

	void Awake()
	{
		Context.hasPlayedBefore = true;
		GameSystem gs = (ModelLocator.GetModelInstance<GameSystem>() as GameSystem);

		CarDataModel carData;
		carData = CarFactory.GetCarDataModel(gs.GetCurrentCar());

		carInstance = ReplaceSelfWithCar(carData);

		ConfigureCar(carInstance, carData);

		gs.Registry.CarInstance = carInstance;
	}

	private GameObject ReplaceSelfWithCar(CarDataModel data)
	{
		// Resources.Load returns null when no asset has that name, and that case is turned into an
		// exception here.
		GameObject carPrefab = (Resources.Load(data.prefabName) as GameObject);

		if ((carPrefab == null))
		{
			throw new Exception("car prefab: " + data.prefabName + " could not be loaded");
		}

		CheckpointManager.spawnLocation = transform.position;
		CheckpointManager.spawnRotation = transform.localRotation;

		GameObject carInstance = Instantiate(carPrefab, transform.position, Quaternion.identity) as GameObject;
		// Destroy is deferred to the end of the frame, so Awake still finishes configuring the new
		// car.
		Destroy(this);
		// We need to do this as if this class is still attached to the original gameObject, its awake method is fired for each instantiation.
		return carInstance;
	}

	private void ConfigureCar(GameObject carInstance, CarDataModel data)
	{
		// Levels are 1-based indexes into each list: topSpeedLevel 1 reads topSpeedList[0]. A
		// level of 0, or one above the list count, throws ArgumentOutOfRangeException.
		PlayerCar pscar = carInstance.GetComponent<PlayerCar>();
		
		// TOP SPEED
		pscar.maximumSpeed = data.topSpeedList [(data.topSpeedLevel - 1)].maximumSpeed;
		// ACCELERATION
		pscar.engineTorque = data.accelerationList [(data.accelerationLevel - 1)].engineTorque;
		// BOOST
		pscar.engineTorqueMax = data.boostList [(data.boostLevel - 1)].engineTorqueMax;
		pscar.maximumSpeedLimit = data.boostList [(data.boostLevel - 1)].maximumSpeedLimit;
		pscar.minimumDownForceLimit = data.boostList [(data.boostLevel - 1)].minimumDownForceLimit;
		pscar.frontStiffMax = data.boostList [(data.boostLevel - 1)].stifnessFront;
		pscar.backStiffMax = data.boostList [(data.boostLevel - 1)].stifnessBack;
		// BRAKE
		pscar.brakeForceFront = data.brakeList [(data.brakeLevel - 1)].brakeForceFront;
		pscar.brakeForceBack = data.brakeList [(data.brakeLevel - 1)].brakeForceBack;
		// GRIP
		pscar.minimumDownForce = data.gripList [(data.gripLevel - 1)].minimumDownForce;
		pscar.carSlideLevel = data.gripList [(data.gripLevel - 1)].slideLevel;


		EventManagerJavaScript.BroadcastCarPopulated ();
	}

}
