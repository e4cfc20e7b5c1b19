/*
 * Serializable settings record: a version with a force-update flag, a message, app IDs for each
 * store, shop sale windows and a mini-mode event window, with all times held as strings.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerSetting
{
	public string Time;
	public string Version;
	public bool ForceUpdate;
	public string Message;
	public string AppAndroidID;
	public string AppIosID;
	public ShopSetting ShopSeting;
	public EventSetting Minimode;

	[Serializable]
	public class ShopSetting
	{
		public string GemSalePackOpenTime;
		public string GemSalePackEndTime;

		public string LimitedPackOpenTime;
		public string LimitedPackEndTime;

		public PackSetting[] PackTimeSetting;
	}

	/// <summary>
	/// Per-pack open and end times, plus a SavePercent figure.
	/// </summary>
	[Serializable]
	public class PackSetting
	{
		public string PackID;
		public string OpenTime;
		public string EndTime;
		public int SavePercent;
	}

	[Serializable]
	public class EventSetting
	{
		public bool Open;
		public string OpenTime;
		public string EndTime;
	}
}
