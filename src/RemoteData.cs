/*
 * Lazily created singleton holding remote-config values (two ad percentages and a list of trigger
 * strings), each starting from a built-in default. AddDefaultData passes these defaults to
 * RemoteConfig. LoadAsyncData requests the live values, and its callbacks overwrite the fields, so
 * the getters return the defaults until those callbacks run.
 */
using System;
using System.Collections.Generic;
using Sydelio.Common;

public class RemoteData
{
	static RemoteData instance;

	private const string AdsChangeScenePercentKey = "AdsChangeScenePercentKey";
	private const string AdsFinishStoryPercentKey = "AdsFinishStoryPercentKey";
	private const string ServerTriggerKey = "TriggerKey";

	/// <summary>
	/// These are stored as long to match GetLongAsync; the getters narrow them to int.
	/// </summary>
	private long AdsChangeScenePercentValue = 50;
	private long AdsFinishStoryPercentValue = 40;
	private List<string> ServerTriggerMessage = new List<string> () { "lv1.3" };


	public static RemoteData Instance {
		get {
			if (instance == null) {
				instance = new RemoteData ();
			}
			return instance;
		}
	}

	#region Getter
	public List<string> TriggerKey {
		get {
			return ServerTriggerMessage;
		}
	}
	public int AdsChangeScenePercent {
		get {
			return (int)AdsChangeScenePercentValue;
		}
	}
	public int AdsFinishStoryPercent {
		get {
			return (int)AdsFinishStoryPercentValue;
		}
	}
	#endregion

	public void AddDefaultData ()
	{
		// The trigger list travels as one '-'-joined string. The default "lv1.3" is sent as
		// "lv1.3-", which the split in LoadAsyncData turns back into ["lv1.3"] by skipping the
		// empty tail.
		RemoteConfig.AddDefault (ServerTriggerKey, string.Format (
			"{0}-", ServerTriggerMessage [0]));
		
		RemoteConfig.AddDefault (AdsChangeScenePercentKey, AdsChangeScenePercentValue);
		RemoteConfig.AddDefault (AdsFinishStoryPercentKey, AdsFinishStoryPercentValue);

		RemoteConfig.SetDefault ();
	}

	public void LoadAsyncData ()
	{
		// A null or empty value leaves the list untouched. Otherwise the list is rebuilt from the
		// non-empty parts: "a--b" gives [a, b], and "-" falls back to "lv1.3".
		RemoteConfig.GetStringAsync (ServerTriggerKey, (value) => {
			if(!string.IsNullOrEmpty(value)){
				var tempTriggers = value.Split('-');
				if(tempTriggers != null && tempTriggers.Length > 0){
					ServerTriggerMessage.Clear();
					for(int i = 0; i < tempTriggers.Length; i++){
						if(!string.IsNullOrEmpty(tempTriggers[i])){
							ServerTriggerMessage.Add(tempTriggers[i]);
						}
					}
					if (ServerTriggerMessage.Count == 0) {
						ServerTriggerMessage.Add ("lv1.3");
					}
				}
			}
		});
		
		RemoteConfig.GetLongAsync (AdsChangeScenePercentKey, (value) => {
			AdsChangeScenePercentValue = value;
		});

		RemoteConfig.GetLongAsync (AdsFinishStoryPercentKey, (value) => {
			AdsFinishStoryPercentValue = value;
		});

	}
}
