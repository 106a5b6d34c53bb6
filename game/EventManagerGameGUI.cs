/*
 * Carries game and menu notifications between scripts through paired static events and broadcast
 * methods. Each broadcast runs every subscribed handler synchronously and returns nothing.
 * Payloads pass through unchanged: a direction value, a bool flag, the pressed GameObject or a
 * message string, and several events carry none. Nothing is queued, so a handler only sees
 * broadcasts made after it subscribes.
 */
using UnityEngine;

public static class EventManagerGameGUI {

	public delegate void DirectionIndicatorHandler  (DirectionIndication direction);
	public static event DirectionIndicatorHandler onSetDirection;
	
	/// <summary>
	/// The null check is needed because an event with no subscribers is null, and invoking it would
	/// throw. Every broadcaster in this class does the same.
	/// </summary>
	public static void BroadcastDirection(DirectionIndication direction)
	{
		if(onSetDirection!=null)
			onSetDirection(direction);
	}

	public delegate void ToggleDirections(bool enabled);
	public static event ToggleDirections onToggleDirections;
	
	public static void BroadcastToggleDirections(bool enabled)
	{
		if(onToggleDirections!=null)
			onToggleDirections(enabled);
	}

	/// <summary>
	/// Passes the pressed GameObject itself, so a handler shared by several buttons can tell them
	/// apart from that object.
	/// </summary>
	public delegate void BottomMenuButtonPressed(GameObject go);
	public static event BottomMenuButtonPressed onBottomMenuButtonPressed;

	public static void BroadcastBottomMenuButtonPressed(GameObject go)
	{
		if(onBottomMenuButtonPressed!=null)
			onBottomMenuButtonPressed(go);
	}

	public delegate void HideCollectible(bool enabled);
	public static event HideCollectible onHideCollectible;
	
	public static void BroadcastHideCollectible(bool enabled)
	{
		if(onHideCollectible!=null)
			onHideCollectible(enabled);
	}

	public delegate void ResetCollectibles();
	public static event ResetCollectibles onResetCollectibles;

	public static void BroadcastResetCollectibles()
	{
		if(onResetCollectibles!=null)
			onResetCollectibles();
	}

	/// <summary>
	/// Collecting and resetting are separate signals with no payload, so no item or count travels
	/// with them.
	/// </summary>
	public delegate void CollectibleCollected();
	public static event CollectibleCollected onCollectibleCollected;

	public static void BroadcastCollectibleCollected()
	{
		if(onCollectibleCollected!=null)
			onCollectibleCollected();
	}

	public delegate void HideDestructible(bool enabled);
	public static event HideDestructible onHideDestructible;
	
	public static void BroadcastHideDestructible(bool enabled)
	{
		if(onHideDestructible!=null)
			onHideDestructible(enabled);
	}

	/// <summary>
	/// Hiding and showing destructibles are separate events that each take a bool, so a handler
	/// subscribed to one never receives the other.
	/// </summary>
	public delegate void ShowDestructible(bool enabled);
	public static event ShowDestructible onShowDestructible;
	
	public static void BroadcastShowDestructible(bool enabled)
	{
		if(onShowDestructible!=null)
			onShowDestructible(enabled);
	}

	public delegate void ResetDestructibleHandler();
	public static event ResetDestructibleHandler onResetDestructible;
	
	public static void BroadcastResetDestructible()
	{
		if(onResetDestructible!=null)
			onResetDestructible();
	}

	public delegate void ResetCactusHandler();
	public static event ResetCactusHandler onResetCactus;
	
	public static void BroadcastResetCactus()
	{
		if(onResetCactus!=null)
			onResetCactus();
	}

	public delegate void StartMusicHandler();
	public static event StartMusicHandler onStartMusic;
	
	public static void BroadcastStartMusic()
	{
		if(onStartMusic!=null)
			onStartMusic();
	}

	public delegate void EndMusicHandler();
	public static event EndMusicHandler onEndMusic;
	
	public static void BroadcastEndMusic()
	{
		if(onEndMusic!=null)
			onEndMusic();
	}

	/// <summary>
	/// Showing the panel, hiding it and sending a confirmation message are three separate events,
	/// even though two of them carry a string. Handlers have to subscribe to each one they need.
	/// </summary>
	public delegate void ShowConfirmPanelHandler(string msg);
	public static event ShowConfirmPanelHandler onShowConfirmPanel;
	
	public static void BroadcastShowConfirmPanel(string msg)
	{
		if(onShowConfirmPanel!=null)
			onShowConfirmPanel(msg);
	}

	public delegate void HideConfirmPanelHandler();
	public static event HideConfirmPanelHandler onHideConfirmPanel;
	
	public static void BroadcastHideConfirmPanel()
	{
		if(onHideConfirmPanel!=null)
			onHideConfirmPanel();
	}

	public delegate void ConfirmMessageHandler(string msg);
	public static event ConfirmMessageHandler onConfirmMessage;
	
	public static void BroadcastConfirmMessage(string msg)
	{
		if(onConfirmMessage!=null)
			onConfirmMessage(msg);
	}


	
}
