/*
 * Serializable cloud save envelope holding an account name, a list of UserData versions wrapped in
 * DataVersion, a server message and status strings. All of it is read and written with
 * JsonUtility. MaxVersion finds the entry with the highest DVerion. CleanOldVersion uses that
 * entry to prune the list. ToJson stamps the current user name before serializing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sydelio.CloudData
{
	[Serializable]
	public class CloudData
	{
		[Serializable]
		public class DataVersion
		{
			public List<UserData> Version;
		}

		[Serializable]
		public class StatusMessage
		{
			public string[] m;
		}

		public string aName;

		public DataVersion Data;

		public ServerMessageData message;

		public StatusMessage status;

		private UserData maxVersion;

		/// <summary>
		/// Starts from the last entry and replaces it only on a strictly greater DVerion. If the
		/// last entry shares the top value it wins; otherwise the earliest top entry wins, so {3,
		/// 5, 5, 2} picks the one at index 1.
		/// </summary>
		public UserData MaxVersion
		{
			get
			{
				if (Data == null || Data.Version == null || Data.Version.Count == 0)
				{
					return null;
				}
				maxVersion = Data.Version[Data.Version.Count - 1];
				if (Data.Version.Count == 1)
				{
					return maxVersion;
				}
				foreach (UserData item in Data.Version)
				{
					if (item.DVerion > maxVersion.DVerion)
					{
						maxVersion = item;
					}
				}
				return maxVersion;
			}
		}

		public void CleanOldVersion()
		{
			if (Data == null || Data.Version == null || Data.Version.Count < 2)
			{
				return;
			}
			maxVersion = MaxVersion;
			if (maxVersion != null)
			{
				// When the newest entry lacks an AppVersion, only that entry is removed and
				// nothing else is pruned.
				if (string.IsNullOrEmpty(maxVersion.AppVersion))
				{
					Data.Version.Remove(maxVersion);
					return;
				}
				Version version = new Version(maxVersion.AppVersion);
				int num = 0;
				// The index advances only when nothing is removed, because RemoveAt shifts later
				// entries down. With {("1.2",3), ("1.2",5), ("1.3",4)}, the newest is ("1.2",5),
				// so only ("1.2",3) is dropped.
				while (num < Data.Version.Count)
				{
					UserData userData = Data.Version[num];
					if (string.IsNullOrEmpty(userData.AppVersion))
					{
						Data.Version.RemoveAt(num);
						continue;
					}
					Version version2 = new Version(userData.AppVersion);
					if (version2 == version && userData.DVerion < maxVersion.DVerion)
					{
						Data.Version.RemoveAt(num);
					}
					else
					{
						num++;
					}
				}
			}
		}

		public List<UserData> FromJsonData(string value)
		{
			return JsonUtility.FromJson<List<UserData>>(value);
		}

		public string ToJsonData()
		{
			return JsonUtility.ToJson(Data);
		}

		public CloudData FromJson(string value)
		{
			return JsonUtility.FromJson<CloudData>(value);
		}

		public string ToJson()
		{
			// aName is refreshed from GameCenter on each serialization, so it holds the current
			// user rather than the loaded value.
			aName = GameCenter.Instance.GetUserName();
			return JsonUtility.ToJson(this);
		}
	}
}
