// Stands in for the Google Analytics V3 plugin (GoogleAnalyticsV3 and its EventHitBuilder).
// A plain stand-in for the analytics service: every hit is written as one line to the log
// (Debug.Log) and nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("GoogleAnalyticsV3 session start");
	}

	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalyticsV3 screen: " + title);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("GoogleAnalyticsV3 event: category=" + category + " action=" + action
			+ " label=" + label + " value=" + value);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		string line = "GoogleAnalyticsV3 event: category=" + builder.category + " action=" + builder.action
			+ " label=" + builder.label + " value=" + builder.value;
		foreach (KeyValuePair<int, string> d in builder.dimensions)
			line += " dimension" + d.Key + "=" + d.Value;
		Debug.Log(line);
	}

	// Hits are never queued, so there is nothing to send.
	public void DispatchHits()
	{
		Debug.Log("GoogleAnalyticsV3 dispatch (nothing is sent)");
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal string label;
	internal long value;
	internal SortedDictionary<int, string> dimensions = new SortedDictionary<int, string>();

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		label = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		value = eventValue;
		return this;
	}

	public EventHitBuilder SetCustomDimension(int index, string dimension)
	{
		dimensions[index] = dimension;
		return this;
	}
}
