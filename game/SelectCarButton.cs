/*
 * Subscribes to the shared MessageSystem while the component is enabled and reacts only to generic
 * messages whose token equals CHANGE_CAR, calling the car-change action for them.
 */
using System;
using UnityEngine;
using BrakeToWinModel;

public class SelectCarButton : MonoBehaviour
{   
    public static string CHANGE_CAR = "changeCarSelectButton";    

    #region event handlers
    void OnEnable()
    {
        MessageSystem messageSystem = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem>();
        // Paired with the removal in OnDisable, so repeated enable and disable cycles never stack
        // duplicate handlers.
        messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
    }

    void OnDisable()
    {                
        MessageSystem messageSystem = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem>();
        messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;        
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // generic messages from the message system
    void HandleMessagingOnGenericMessage(BrakeToWinModel.Message message)
    {
        // String equality here compares values case-sensitively, so only an exact token match
        // triggers the change.
        if(message.token == CHANGE_CAR)
        {
            ChangeCar();
        }
    }

    #endregion

    #region button action functions
    void ChangeCar()
    {
    }
    #endregion

    #region messaging


    // dispatch a message
    void Message(string token, System.Object sender, System.Object message)
    {
        MessageSystem messageSystem = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem>();
        messageSystem.DispatchMessage(token, sender, message);
    }
    #endregion
}
