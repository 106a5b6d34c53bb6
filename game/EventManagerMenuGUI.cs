/// <summary>
/// Static relay for three parameterless load-screen events: subscribers attach to the events, and
/// any code calls the matching Broadcast method to notify them.
/// </summary>
public static class EventManagerMenuGUI
{
	public delegate void InitLoadScreen();
	public static event InitLoadScreen onInitLoadScreen;
	
	public delegate void InitLoadScreenComplete();
	public static event InitLoadScreenComplete onInitLoadScreenComplete;
	
	public delegate void FadeLoadScreen();
	public static event FadeLoadScreen onFadeLoadScreen;
	
	public static void BroadcastInitLoadScreen()
	{
		// The guard avoids a NullReferenceException when nobody is subscribed.
		if(onInitLoadScreen != null)
		{
			onInitLoadScreen();
		}
	}
	public static void BroadcastInitLoadScreenComplete()
	{
		if(onInitLoadScreenComplete != null)
		{
			onInitLoadScreenComplete();
		}
	}
	public static void BroadcastFadeLoadScreen()
	{
		if(onFadeLoadScreen != null)
		{
			onFadeLoadScreen();
		}
	}
}
