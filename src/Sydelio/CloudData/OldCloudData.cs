/*
 * Older cloud save layout with the UserData list stored directly in Data. MaxVersion applies the
 * same highest-DVerion rule as CloudData.MaxVersion and caches the result in maxVersion.
 */
using System;
using System.Collections.Generic;

namespace Sydelio.CloudData
{
	[Serializable]
	public class OldCloudData
	{
		public string aName;

		public List<UserData> Data;

		private UserData maxVersion;

		public UserData MaxVersion
		{
			get
			{
				if (Data == null || Data.Count == 0)
				{
					return null;
				}
				maxVersion = Data[Data.Count - 1];
				if (Data.Count == 1)
				{
					return maxVersion;
				}
				foreach (UserData datum in Data)
				{
					if (datum.DVerion > maxVersion.DVerion)
					{
						maxVersion = datum;
					}
				}
				return maxVersion;
			}
		}
	}
}
