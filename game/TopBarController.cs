/*
 * Runs the menus' top bar: an XP slider with level and percent labels, a cash wallet, a
 * races-complete label and a back button. Start caches the child widgets, subscribes to the
 * MessageSystem and waits for GameSystem.playerInitialized before it fills the bar and hides it.
 * After that, menu-state, cash, XP and races-complete messages show, hide or refresh the bar, and
 * iTween animates from the cached values to those in PlayerResourceManager. Back moves GameSystem
 * to an earlier menu state and broadcasts the change, which this class's own handler and other
 * listeners then act on.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;
using System;

public class TopBarController : MonoBehaviour 
{

    public UISprite backButton;

    /// <summary>
    /// Message token for races-complete updates; its payload must be a boxed float, because
    /// UpdateRacesComplete unboxes it directly.
    /// </summary>
    public static string RACES_COMPLETE = "raceComplete";

    private UIPanel panel;
    private GameSystem game;

    private UISprite xpIcon;
    private UISlider xpBar;
    private UILabel xpLevelLabel;
    private UILabel xpPercentageLabel;

    private UIWidget wallet;
    private UISprite cashIcon;
    private UILabel cashLabel;
    private UILabel racesCompleteLabel;

    /// <summary>
    /// The cash, level and XP percent the bar last showed; the tweens in UpdateXPBar and
    /// AnimateXPBarFromZero start from these values.
    /// </summary>
    private int cashQuantity;
    private int currentLevel;
    private float currentPercent;

    private Transform objTransform;
    private GameObject thisGameObject;

    private MessageSystem messaging;

    /// <summary>
    /// Runs as a coroutine so it can wait for the player model. The subscription made here lasts
    /// until OnDestroy, so messages still reach the handler while HideBar has the object
    /// deactivated, which is what lets the mainMenu case reactivate it.
    /// </summary>
    private IEnumerator Start()
    {
        game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

        objTransform = transform;
        thisGameObject = objTransform.gameObject;

        //MESSAGES ======================================================
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.OnGenericMessage += HandleMessagingOnGenericMessage;

        //GUI ==========================================
        panel = this.gameObject.GetComponent<UIPanel>();

        //XP elements
        xpBar = transform.Find("XP Bar").GetComponent<UISlider>();
        xpIcon = xpBar.transform.Find("XP Icon").GetComponent<UISprite>();
        xpLevelLabel = xpBar.transform.Find("XP Level").GetComponent<UILabel>();
        xpPercentageLabel = xpBar.transform.Find("XP Percentage").GetComponent<UILabel>();

        //wallet elements
        wallet = transform.Find("Wallet").GetComponent<UIWidget>();
        cashIcon = wallet.transform.Find("Cash Icon").GetComponent<UISprite>();
        cashLabel = wallet.transform.Find("Cash Amount").GetComponent<UILabel>();
        
        racesCompleteLabel = transform.Find("Races Complete Label").GetComponent<UILabel>();
        // Stays hidden until the raceSelect state sets its alpha to 1.
        racesCompleteLabel.alpha = 0;

        PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;

        // Sets the wallet text in the "$<amount>" form that UpdateCash later parses back.
        SetCashText(prm.GetCash());
        cashQuantity = prm.GetCash();

        // Keeps the bar invisible while waiting; the loop below checks playerInitialized once per
        // frame.
        panel.alpha = 0;
        
        while(!game.playerInitialized)
        {
            yield return null;
        }
        
        // SetupGUI fills the widgets, and HideBar then deactivates the object until a menu-state
        // message asks for it.
        SetupGUI();
        HideBar();
    }

    private void OnDestroy()
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
    }

    //setup initial values based on what's in the game state
    void SetupGUI()
    {
        PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;

        //setup XP
        currentPercent = prm.GetXPPercentage();
        currentLevel = game.GetPlayerLevel();

        cashQuantity = prm.GetCash();

        xpLevelLabel.text = "LVL " + currentLevel;
        xpPercentageLabel.text = currentPercent + "%";
        // The slider takes a value from 0 to 1, so the percentage is divided by 100: 75 becomes
        // 0.75. The percent label shows the raw float, for example "75%".
        xpBar.value = currentPercent / 100;

        SetCashText(cashQuantity);
    }

    //handle state change
    void HandleMessagingOnGenericMessage(Message message)
    {
        // For a state change the new state is read from GameSystem.CurrentMenuState, not from the
        // message payload, so senders must set that property before dispatching, as Back and
        // SwitchToSelect do.
        if(message.token == Common.MENU_STATE_CHANGE)
        {
            switch(game.CurrentMenuState)
            {
                
                case GameSystem.GameMenuState.preProfile:
                {
                    HideBar();
                    break;
                }
                case GameSystem.GameMenuState.tutorial:
                case GameSystem.GameMenuState.profile:
                {
                    HideBar();
                    break;
                }

                case GameSystem.GameMenuState.mainMenu:
                {
                    // HideBar may have deactivated the object; it is reactivated first so the
                    // widgets below can update.
                    if(!thisGameObject.activeSelf) thisGameObject.SetActive(true);
                    
                    // The pause menu and the results screen hide the back button, so it is shown
                    // again here.
                    backButton.alpha = 1;
                    backButton.enabled = true;
                    // Refreshes the widgets from the resource manager without animation, so values
                    // that changed while the bar was hidden appear at once.
                    SetupGUI();
                    ShowBar();
                    break;
                }

                // Pausing shows the bar but hides the back button, both by alpha and by disabling
                // the sprite.
                case GameSystem.GameMenuState.pauseMenu:
                {
                    ShowBar();
                    backButton.alpha = 0;
                    backButton.enabled = false;
                    break;
                }
                    
                // Post-race hides the back button only by alpha; the sprite stays enabled.
                case GameSystem.GameMenuState.postRace:
                {
                    ShowBar();
                    backButton.alpha = 0;
                    break;
                }

                case GameSystem.GameMenuState.loadingForward:
                case GameSystem.GameMenuState.loadingBackward:
                case GameSystem.GameMenuState.countdown:
                case GameSystem.GameMenuState.race:
                {
                    HideBar();
                    break;
                }

                // Only reveals the races-complete label and leaves the bar's visibility as it was;
                // Back hides the label again when leaving this state.
                case GameSystem.GameMenuState.raceSelect:
                {
                    racesCompleteLabel.alpha = 1;
                    break;
                }

                // States not listed above, such as garage, settings, trackSelect and preRace, show
                // the bar with the back button.
                default:
                {
                    backButton.alpha = 1;
                    backButton.enabled = true;
                    
                    ShowBar();
                    break;
                }
            }
        }
        
        // Cash and XP tokens are checked on their own, apart from the state change above; their
        // payloads are ignored and the new values are read from PlayerResourceManager.
        if(message.token == Common.ANIMATE_CASH)
        {
            UpdateCash();   
        }
        
        if(message.token == Common.ANIMATE_XP)
        {
            UpdateXPBar(); 
        }
        
        if(message.token == RACES_COMPLETE)
        {
            UpdateRacesComplete(message.message);
        }
    }

    /// <summary>
    /// Chooses one of three paths by comparing the cached level and percent with
    /// PlayerResourceManager. If nothing changed, it only resets the slider. A level change
    /// animates to 100, and the oncomplete callback AnimateXPBarFromZero then runs on to the new
    /// percent; the caches are updated only in that callback, so the label set at the end still
    /// shows the old level. Otherwise the bar tweens between the two percentages and the caches are
    /// updated at once.
    /// </summary>
    void UpdateXPBar(bool _levelledUp = false)
    {
        PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;

        //they have the same level, just update the percentage
        if(currentLevel ==  prm.GetPlayerLevel() && currentPercent == prm.GetXPPercentage())
        {
            xpBar.value = currentPercent/100;
        }
        else if(currentLevel != prm.GetPlayerLevel())
        {
            // The duration scales with the distance left: from 40 the sweep to 100 takes (100 -
            // 40) / 100 = 0.6 s. AnimateXPBar receives each value in between.
            iTween.ValueTo(gameObject,iTween.Hash(
                                                    "from", currentPercent,
                                                    "to",100,
                                                    "onupdatetarget",gameObject,                                                        
                                                    "onupdate","AnimateXPBar",
                                                    "easetype",iTween.EaseType.linear,
                                                    "oncomplete", "AnimateXPBarFromZero",
                                                    "time",(100-currentPercent)/100));
            
            // Punches the XP icon's scale to mark the level-up.
            iTween.PunchScale(xpIcon.gameObject,new Vector3(1.5f,1.5f,1f),0.5f);
        }
        else
        {
            // Moves at the same rate of one second per 100 percent: going from 20 to 50 takes 0.3
            // s.
            iTween.ValueTo(gameObject,iTween.Hash(      "from", currentPercent,
                                                		"to",prm.GetXPPercentage(),
                                                        "onupdatetarget",gameObject,                                                        
                                                        "onupdate","AnimateXPBar",
                                                        "easetype",iTween.EaseType.linear,
                                                        "time",(prm.GetXPPercentage() - currentPercent) /100));
            currentPercent = prm.GetXPPercentage();
            currentLevel = game.GetPlayerLevel();

        }

        xpLevelLabel.text = "LVL " + currentLevel;

    }
    
    /// <summary>
    /// Second half of a level-up: animates from 0 to the new percent at the same rate (30 takes 0.3
    /// s), then stores the new level and percent and updates the level label.
    /// </summary>
    void AnimateXPBarFromZero()
    {
        PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;

        iTween.ValueTo(gameObject,iTween.Hash(
                                                "from", 0,
                                                "to",prm.GetXPPercentage(),
                                                "onupdatetarget",gameObject,                                                        
                                                "onupdate","AnimateXPBar",
                                                "easetype",iTween.EaseType.linear,
                                                "time",prm.GetXPPercentage()/100));
        currentPercent = prm.GetXPPercentage();
        currentLevel = game.GetPlayerLevel();

        xpLevelLabel.text = "LVL " + currentLevel;
    }

    /// <summary>
    /// Called by iTween on each update; the cast truncates toward zero, so 42.7 shows as "42%".
    /// </summary>
    void AnimateXPBar(float _val)
    {
        xpBar.value = _val/100;
        xpPercentageLabel.text = ((int)_val).ToString() + "%";
    }
    
    void UpdateRacesComplete(object ob)
    {
        // Unboxing throws InvalidCastException unless the payload is a boxed float; a boxed int or
        // double is rejected.
        float percentageComplete = (float)ob;
        
        racesCompleteLabel.text = "Races Complete " + ((int)percentageComplete).ToString()+"%";
    }

    void UpdateCash()
    {
        PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
        if (prm == null)
        {
            prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
        }

        //get the remaning valance
        string moneyLeft = cashLabel.text;
        // Reads the shown amount back from the label: "$250" splits into "" and "250", giving 250.
        // Text without a "$" followed by an integer makes the indexing or int.Parse throw.
        string[] moneyLeftDollar = moneyLeft.Split('$');
        cashQuantity = int.Parse(moneyLeftDollar[1]);

        // Tweens from the shown amount to the stored cash over 0.5 s, and DoAnimateCash writes
        // each step to the label.
        iTween.ValueTo(gameObject,iTween.Hash(
            "from", cashQuantity,
            "to",prm.GetCash(),
            "onupdatetarget",gameObject,                                                        
            "onupdate","DoAnimateCash",
            "easetype",iTween.EaseType.linear,
            "time",0.5f));
        iTween.PunchScale(cashIcon.gameObject,new Vector3(1.5f,1.5f,1f),0.5f);
        cashQuantity = prm.GetCash();
    }

    void SetCashText(int amount)
    {
        cashLabel.text = "$"+amount;
    }

    void DoAnimateCash(int _val)
    {
        SetCashText(_val);
    }
    
    /// <summary>
    /// Deactivating hides the bar completely; the message subscription stays in place, so ShowBar
    /// or the mainMenu case can bring it back.
    /// </summary>
    void HideBar()
    {
        panel.alpha = 0;
        thisGameObject.SetActive(false);
    }

    void ShowBar()
    {
        //only activae if inactive
        if(!thisGameObject.activeSelf) thisGameObject.SetActive(true);
        panel.alpha = 1;
    }

    //hande back button
    public void Back()
    {
        // Each case sets the new state on GameSystem before it dispatches, because listeners read
        // the state from there. States without a case, and postRace, leave the state unchanged.
        game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

        switch(game.CurrentMenuState)
        {
            case GameSystem.GameMenuState.mainMenu:
            {
                game.CurrentMenuState=GameSystem.GameMenuState.profile;
                Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
                break;
            }

            case GameSystem.GameMenuState.raceSelect:
            {
                racesCompleteLabel.alpha = 0;

                game.CurrentMenuState=GameSystem.GameMenuState.mainMenu;
                Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
                break;
            }
            case GameSystem.GameMenuState.garage:
            {
                game.CurrentMenuState=GameSystem.GameMenuState.mainMenu;
                Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
                break;
            }

            case GameSystem.GameMenuState.settings:
            {
                    
                // Settings goes back to the pause menu while a game is running and to the main
                // menu otherwise.
                if(game.CurrentState == GameSystem.GameSystemState.gameState)
                {   
                    game.CurrentMenuState = GameSystem.GameMenuState.pauseMenu;
                    Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
                }
                else
                {
                    game.CurrentMenuState=GameSystem.GameMenuState.mainMenu;
                    Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
                }
                break;
            }

            case GameSystem.GameMenuState.preRace:
            {
                //fade screen out, wait for screen to go black then reshow select screen

                Message(Common.FADE_OUT, this, this );
                // Fades out first, and SwitchToSelect runs after Common.FADE_TIME seconds. Invoke
                // finds the method by its name, so renaming it breaks this step with no compile
                // error.
                Invoke("SwitchToSelect", Common.FADE_TIME);
                break;
            }
            case GameSystem.GameMenuState.postRace:
            {
                break;
            }
        }
    }

    private void SwitchToSelect()
    {
        // Setting loadingBackward and broadcasting it makes this bar's own handler hide the bar
        // before GameSystem.GotoMenuState acts on the new state.
        game.CurrentMenuState = GameSystem.GameMenuState.loadingBackward;
        Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
        game.GotoMenuState();
    }

    //send high-low level mesages
    private void Message(string token, object sender, object message)
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.DispatchMessage(token, sender, message);
    }
}
