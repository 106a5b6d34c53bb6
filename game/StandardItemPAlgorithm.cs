/*
 * Decides which coin pickups under this object stay active in a race. Init groups child Pickup
 * components by four coin types and works out each type's active count from activeCoins and the
 * coin's frequency. It then shuffles each group and disables every pickup past that count.
 * MessageSystem messages drive the rest: a reset re-activates the children cached in Start and
 * reruns Init, a collected item is counted and recorded, and race end switches off child
 * colliders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrakeToWinModel;
using UnityEngine;

public class StandardItemPAlgorithm : MonoBehaviour {
    /// <summary>
    /// Static, so every instance shares it, and whichever instance handles a reset sets it to zero.
    /// </summary>
    public static int COLLECTIBLE_COUNT;

    /// <summary>
    /// Total coins to keep active, split between the types by each coin's frequency percentage.
    /// </summary>
    [Range(10, 100)]
    public int activeCoins = 30;

    [HideInInspector]
    public List<CollectibleType> collectedItems = new List<CollectibleType>();

    /// <summary>
    /// Active counts per coin type; each reset sets them to zero, so the first pickup of a type in
    /// Init triggers the calculation.
    /// </summary>
    private int activeStandard_10Number;
    private int activeStandard_25Number;
    private int activeStandard_50Number;
    private int activeStandard_100Number;

    private List<Pickup> standard_10List = new List<Pickup>();
    private List<Pickup> standard_25List = new List<Pickup>();
    private List<Pickup> standard_50List = new List<Pickup>();
    private List<Pickup> standard_100List = new List<Pickup>();
    private List<GameObject> gameObjectList = new List<GameObject>();

    public static string RESET_COLLECTIBLES = "resetCollectibles";
    public static string ITEM_COLLECTED = "itemCollected";

    void OnEnable() 
    {
        // listen to the model for heartbeat type events
        MessageSystem ms = (ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem);
        ms.OnGenericMessage += HandleMessagingOnGenericMessage;
    }
    
    void OnDisable()
    {
        MessageSystem ms = (ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem);
        ms.OnGenericMessage -= HandleMessagingOnGenericMessage;
    }

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children are cached; ResetCollectibles relies on this list to
            // re-activate them, so a reset before Start re-activates nothing.
            gameObjectList.Add(transform.GetChild(i).gameObject);
        }
    }

    private void HandleMessagingOnGenericMessage(Message message)
    {
        if(message.token == RESET_COLLECTIBLES)
        {
            ResetCollectibles();
        }
        if (message.token == ITEM_COLLECTED)
        {
            ItemCollected(message.message);
        }

        // Race end only blocks collection; pickups stay visible until the next reset.
        if (message.token == Common.RACE_ENDED)
        {
            RaceOver();
        }
    }

    private void ResetCollectibles()
    {
        COLLECTIBLE_COUNT = 0;

        activeStandard_10Number = 0;
        activeStandard_25Number = 0;
        activeStandard_50Number = 0;
        activeStandard_100Number = 0;

        // Fresh lists let Init group from empty; otherwise the old lists would keep last run's
        // pickups and add them again.
        standard_10List = new List<Pickup>();
        standard_25List = new List<Pickup>();
        standard_50List = new List<Pickup>();
        standard_100List = new List<Pickup>();

        for (int i = 0; i < gameObjectList.Count; i++)
        {
            gameObjectList[i].SetActive(true);
            gameObjectList[i].collider.enabled = true;
        }
        collectedItems.Clear();
        Init();
    }

    private void ItemCollected(object ob)
    {
        // The payload is unboxed as an int and then converted to CollectibleType.
        CollectibleType collectibleType = (CollectibleType)(int)ob;
        COLLECTIBLE_COUNT++;
        collectedItems.Add(collectibleType);
    }

    private void RaceOver()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Disables colliders on direct children only; ResetCollectibles turns them back on.
            transform.GetChild(i).transform.collider.enabled = false;
        }
    }

    public void Init() 
    {
        // By default GetComponentsInChildren skips inactive objects, which is why
        // ResetCollectibles activates every child before calling Init.
        Pickup[] pickupSelected = GetComponentsInChildren<Pickup>();

        foreach (Pickup pickup in pickupSelected) 
        {
            if (pickup.collectibleType == CollectibleType.Standard_10) 
            {
                // Computed on the first pickup of the type: with activeCoins 30 and a frequency of
                // 25, 30*25/100 truncates to 7. If the result is 0, as with a frequency of 3
                // giving 90/100, it is recomputed for each pickup and every pickup of that type
                // ends up disabled.
                if (activeStandard_10Number == 0) 
                {
                    Guid collectibleGUID = new Guid(Common.COIN_10_GUID);
                    CoinDataModel coinDataModel = BrakeToWinModel.CoinFactory.GetCoinDataModel(collectibleGUID);

                    activeStandard_10Number = (int)(activeCoins * coinDataModel.frequency / 100);
                }
                standard_10List.Add(pickup);
            }
            else if (pickup.collectibleType == CollectibleType.Standard_25) 
            {
                if (activeStandard_25Number == 0) 
                {

                    Guid collectibleGUID = new Guid(Common.COIN_25_GUID);
                    CoinDataModel coinDataModel = BrakeToWinModel.CoinFactory.GetCoinDataModel(collectibleGUID);
                    
                    activeStandard_25Number = (int)(activeCoins * coinDataModel.frequency / 100);
                }
                standard_25List.Add(pickup);
            }
            else if (pickup.collectibleType == CollectibleType.Standard_50) 
            {
                if (activeStandard_50Number == 0) 
                {
                    Guid collectibleGUID = new Guid(Common.COIN_50_GUID);
                    CoinDataModel coinDataModel = BrakeToWinModel.CoinFactory.GetCoinDataModel(collectibleGUID);

                    activeStandard_50Number = (int)(activeCoins * coinDataModel.frequency / 100);
                }
                standard_50List.Add(pickup);
            }
            else if (pickup.collectibleType == CollectibleType.Standard_100) 
            {
                if (activeStandard_100Number == 0) 
                {
                    Guid collectibleGUID = new Guid(Common.COIN_100_GUID);
                    CoinDataModel coinDataModel = BrakeToWinModel.CoinFactory.GetCoinDataModel(collectibleGUID);

                    activeStandard_100Number = (int)(activeCoins * coinDataModel.frequency / 100);
                }
                standard_100List.Add(pickup);
            }
            else 
            {
                // Pickups of any other type are logged and left unchanged.
                Debug.Log("This child doesn't belong to any List!!!!");
            }
        }

        if (standard_10List.Count > 0) 
        {
            // Reordering before the cut means the kept pickups are the first N after Shuffle, not
            // the first N found in the hierarchy.
            standard_10List.Shuffle();

            // When there are too few pickups, all of them stay enabled.
            if (activeStandard_10Number > standard_10List.Count) 
            {
                Debug.Log("We need more objects of type " + standard_10List[0].collectibleType.ToString());
                activeStandard_10Number = standard_10List.Count;
            }

            // Pickups with indexes below the count stay enabled, for example indexes 0 to 6 when
            // the count is 7.
            for (int i = activeStandard_10Number; i < standard_10List.Count; i++) 
            {
                standard_10List[i].DisableGameObject();
            }
        }

        if (standard_25List.Count > 0) 
        {
            standard_25List.Shuffle();

            // Same cap and cut as the 10 group: asking for 9 with 5 pickups keeps all 5 and logs a
            // warning.
            if (activeStandard_25Number > standard_25List.Count) 
            {
                Debug.Log("We need more objects of type " + standard_25List[0].collectibleType.ToString());
                activeStandard_25Number = standard_25List.Count;
            }

            for (int i = activeStandard_25Number; i < standard_25List.Count; i++) 
            {
                standard_25List[i].DisableGameObject();
            }
        }

        if (standard_50List.Count > 0) 
        {
            standard_50List.Shuffle();

            if (activeStandard_50Number > standard_50List.Count) 
            {
                Debug.Log("We need more objects of type " + standard_50List[0].collectibleType.ToString());
                activeStandard_50Number = standard_50List.Count;
            }

            for (int i = activeStandard_50Number; i < standard_50List.Count; i++) 
            {
                standard_50List[i].DisableGameObject();
            }
        }

        if (standard_100List.Count > 0) 
        {
            standard_100List.Shuffle();

            if (activeStandard_100Number > standard_100List.Count) 
            {
                Debug.Log("We need more objects of type " + standard_100List[0].collectibleType.ToString());
                activeStandard_100Number = standard_100List.Count;
            }

            // With 12 pickups and a count of 4, indexes 4 to 11 are disabled here and 0 to 3 stay.
            for (int i = activeStandard_100Number; i < standard_100List.Count; i++) 
            {
                standard_100List[i].DisableGameObject();
            }
        }
    }

    /// <summary>
    /// Sends the given token, sender and payload through the shared MessageSystem.
    /// </summary>
    private void Message(string token, object sender, object message)
    {
        MessageSystem mm = (ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem);
        mm.DispatchMessage(token, sender, message);
    }

}
