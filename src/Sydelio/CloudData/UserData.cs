/*
 * Serializable snapshot of a player's save, read and written with JsonUtility.
 * CloudManager.SaveDataToCloud appends one built by PrefData as a new version entry.
 * SyncCloudDataToLocal restores the entry picked by MaxVersion only when its DVerion exceeds
 * PrefData.DataVersion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sydelio.CloudData
{
	[Serializable]
	public class UserData
	{
		public string Time;
		public int DVerion;
		public string AppVersion;
		public string Platf;
		public string LastOpenTime;

		public int Coin;
		public int Gem;

		public int WSpell;
		public int CSpell;
		public int PSpell;

		public int CurrentWeapon1;
		public int CurrentWeapon2;
		public int CurrentCharacter;
		public int CurrentPet;

		public int UnlockedZone;
		public int UnlockedLevel;
		public int CurrentZone;
		public int CurrentLevel;

		public int[] SpecialGiveTicket;
		public int[] SpecialPurcharseTicket;
		public int[] SpecialPurcharsedTimesToday;
		public List<WeaponCraftingData> WeaponCrafting;

		public bool PlayedTut;
		public bool NoAds;
		public bool RatePopupDone;

		/// <summary>
		/// Pack IDs joined by '-'; ReturnDataForOldUser splits the string on '-' and skips empty
		/// parts.
		/// </summary>
		public string OwnedPack;

		public string MailBoxCache;
		public string PushedTriggers;
		/// <summary>
		/// SKData and WData hold JSON text that ReturnDataForOldUser parses into skin and weapon
		/// data.
		/// </summary>
		public string SKData;
		public string CData;
		public string MData;
		public string WData;
		public string PData;
		public string[] MissionData;
		public string MageStatueUsed;

		public string Achievements;
		public string PassedAchievements;

		public int DailyRewardChecked;
		public string DailyRewardCheckinDate;


		public static UserData FromJson (string json)
		{
			return JsonUtility.FromJson<UserData> (json);
		}

		[Serializable]
		public class WeaponCraftingData
		{
			public int ID;
			public int CurrentTime;
			public int ReduceTime;
		}
	}
}
