using System;
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using UnityEngine;

namespace Sydelio.CloudData
{
	public class CloudManager : MonoBehaviour
	{
		const string DatabaseAndroid_URL = "https://game-main.example";
		const string DatabaseIos_URL = "https://game-main.example";

		DatabaseReference database;
		CloudData cloudData;
		System.Collections.IEnumerator waitForTimeout;
		bool gotNewMessage = false;

		string MessageChildPath {
			get {
				return string.Format ("{0}/message", GameCenter.Instance.GetUserId ());
			}
		}

		string DataChildPath {
			get {
				return string.Format ("{0}/Data/", GameCenter.Instance.GetUserId ());
			}
		}

		#region Common

		public static CloudManager Instance {
			get;
			private set;
		}

		public static void Init ()
		{
			if (Instance != null) {
				return;
			}
				
			Instance = new GameObject ("CloudManager").AddComponent<CloudManager> ();
		}

		#endregion

		#region Unity

		void Awake ()
		{
			if (GameCenter.Instance == null)
				gameObject.AddComponent<GameCenter> ();

			if (Instance == null) {
				Instance = this;
			}

			cloudData = new CloudData ();
			DontDestroyOnLoad (gameObject);
			InitFirebaseApp ();
		}

		void InitFirebaseApp ()
		{
			FirebaseApp.CheckAndFixDependenciesAsync ().ContinueWith (task => {
				var dependencyStatus = task.Result;

				if (dependencyStatus == DependencyStatus.Available) {
                    SetFirebaseDatabaseUrl();

					database = FirebaseDatabase.DefaultInstance.RootReference;
				}
			});
		}
            
        void SetFirebaseDatabaseUrl()
        {
#if UNITY_ANDROID
            FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, DatabaseAndroid_URL);
#else
			FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, DatabaseIos_URL);
#endif
        }
        #endregion


        public void FetchNewMessage (Action callback)
		{
			var reference = database.Child (MessageChildPath);
			reference?.GetValueAsync ().ContinueWithOnMainThread (task => {
				if (task.IsCompleted) {
					DataSnapshot snap = task.Result;
					if ((snap != null) && (snap.Value != null)) {
						PrefData.UnreadMail = snap.GetRawJsonValue ();
						callback?.Invoke ();
						UpdateChildValue (MessageChildPath, string.Empty);
					}
				}
			});
		}

		/// <summary>
		/// Async: Fetch old Copa cloud data. Compare Version.
		/// </summary>
		public void FetchOldCloudData (Action callback)
		{
			string databaseUrl = "https://game-legacy.example/";
			FirebaseEditorExtensions.SetEditorDatabaseUrl (FirebaseApp.DefaultInstance, databaseUrl);
			DatabaseReference dbOldCopa = FirebaseDatabase.DefaultInstance.RootReference;

			Debug.Log ("[Fetch Old User] Start Fetch Is Old User");

			DatabaseReference dataOldCopa = dbOldCopa.Child (GameCenter.Instance.GetUserId ());
			if (dataOldCopa == null
			    || GameCenter.Instance.GetUserId ().Equals ("1000")
			    || !dataOldCopa.Key.Equals (GameCenter.Instance.GetUserId ())) {
				Debug.Log ("[Fetch Old User] No User Founded! Continue new User");
				callback?.Invoke ();
				return;
			}

			Debug.Log (string.Format ("Start Get Old Cloud Async Database: {0}", dataOldCopa.Key));
			bool timedOut = false;
			waitForTimeout = IEWaitToFetchUserData (() => {
				timedOut = true;
				callback?.Invoke ();
			});
			StartCoroutine (waitForTimeout);
			dataOldCopa.GetValueAsync ().ContinueWithOnMainThread (task => {
				if (timedOut) {
					return;
				}
				if (task.IsFaulted) {
					Debug.Log ("[Fetch Old User] Error: Faulted.");

					StopWaitTimeout ();
					callback?.Invoke ();

				} else if (task.IsCompleted) {

					StopWaitTimeout ();

					DataSnapshot snap = task.Result;
					if ((snap != null) && (snap.Value != null)) {
						GetDataReturn (snap.GetRawJsonValue (), callback);
					} else {
						Debug.Log (string.Format ("[Fetch Old User] Completed {0}: No data!", GameCenter.Instance.GetUserId ()));
						callback?.Invoke ();
					}
				}
			});
		}

		void GetDataReturn (string userData, Action callback)
		{
			SetFirebaseDatabaseUrl ();
			database = FirebaseDatabase.DefaultInstance.RootReference;

			Debug.Log ("[Fetch Old User] Success. Start Get Data To Return");

			DatabaseReference dataDatabase = database.Child ("_OldUserDataReturn");
			dataDatabase.GetValueAsync ().ContinueWithOnMainThread (task => {
				if (task.IsCompleted) {
					DataSnapshot snap = (task.IsFaulted || task.IsCanceled) ? null : task.Result;
					if ((snap != null) && (snap.Value != null)) {
						var returnData = JsonUtility.FromJson<OldDataReturn> (snap.GetRawJsonValue ());
							ReturnDataForOldUser (userData, returnData, callback);
					} else {
						callback?.Invoke ();
					}
				}
			});
		}

		public void ReturnDataForOldUser (string value, OldDataReturn returnData, Action callback)
		{
			OldCloudData tempOldBigData = JsonUtility.FromJson<OldCloudData> (value);
			if (tempOldBigData.Data == null) {
				var tempBigData = JsonUtility.FromJson<UserData> (value);
				if (tempBigData != null) {
					tempOldBigData.Data = new System.Collections.Generic.List<UserData> ();
					tempOldBigData.Data.Add (tempBigData);
				}
			}

			if (tempOldBigData == null) {
				Debug.Log ("[Return Old Data] No Cloud Data To Sync");
				callback?.Invoke ();
				return;
			}

			var tempData = tempOldBigData.MaxVersion;
			if (tempData == null) {
				Debug.Log ("[Return Old Data] No Data To Restore");
				callback?.Invoke ();
				return;
			}

			// Get return data:
			if (!tempData.PlayedTut) {
				callback?.Invoke ();
				return;
			}

			PrefData.PlayedTutorial = true;
			PrefData.NoAds = tempData.NoAds;
			int newCoin = tempData.Coin;
			int newGem = tempData.Gem;

			int newSwordSpells = 0;

			var tempSkin = JsonUtility.FromJson<SMDetailSkinData> (tempData.SKData);
			var tempWData = JsonUtility.FromJson<OwnedWeaponData> (tempData.WData);

			if (!string.IsNullOrEmpty (tempData.OwnedPack)) {
				var packData = tempData.OwnedPack.Split ('-');
				if ((packData != null) && (packData.Length > 0)) {
					var ownedMaterialData = JsonUtility.FromJson<OwnedMaterialData> (PrefData.OwnedMaterials);
					bool hasPack = false;
					foreach (var item in packData) {
						if (!string.IsNullOrEmpty (item)) {
							var tempReturnInfor = returnData.PackReturn (item);
							if (tempReturnInfor != null) {
								if (!hasPack) {
									hasPack = true;
								}
								ownedMaterialData.AddItem (tempReturnInfor.MatID, tempReturnInfor.Quantity);
								newSwordSpells += tempReturnInfor.WSpell;
							} else {
								if (item.Equals ("halloween_pack_01")) {
									var tempSkinId = tempSkin.ListSkin.Find (s => s.Id == 12);
									if (tempSkinId != null) {
										tempSkinId.IsOwn = true;
									}
								} else if (item.Equals ("xmas_pack_01")) {
									var tempSkinId = tempSkin.ListSkin.Find (s => s.Id == 14);
									if (tempSkinId != null) {
										tempSkinId.IsOwn = true;
									}
									tempWData.Weapons.Add (new SMWeapon (22, 0, 1));
								} else if (item.Equals ("xmas_pack_02")) {
									var tempSkinId = tempSkin.ListSkin.Find (s => s.Id == 15);
									if (tempSkinId != null) {
										tempSkinId.IsOwn = true;
									}
									tempWData.Weapons.Add (new SMWeapon (20, 0, 1));
								} else if (item.Equals ("xmas_pack_03")) {
									tempWData.Weapons.Add (new SMWeapon (20, 0, 1));
									tempWData.Weapons.Add (new SMWeapon (22, 0, 1));
								} else if (item.Equals ("xmas_weapon_s21")) {
									tempWData.Weapons.Add (new SMWeapon (21, 0, 1));
									newGem += 20;
								}
							}
						}
					}
					if (hasPack) {
						PrefData.OwnedMaterials = JsonUtility.ToJson (ownedMaterialData);
					}
				}
			}

			if (tempSkin != null && tempSkin.ListSkin != null && tempSkin.ListSkin.Count > 0) {
				foreach (var item in tempSkin.ListSkin) {
					if (item.IsOwn) {
						var returnItem = returnData.SkinReturn (item.Id);
						if (returnItem != null) {
							newCoin += returnItem [0];
							if (returnItem.Length == 2) {
								newGem += returnItem [1];
							}
						}
					}
				}
			}

			if (tempWData != null && tempWData.Weapons != null && tempWData.Weapons.Count > 0) {
				foreach (var item in tempWData.Weapons) {
					newSwordSpells += returnData.WeaponReturn (item.n_Id, item.currentLevel);
				}
			}

			// Get return value:
			if (newCoin > 0) {
				PrefData.UpdateCoin (newCoin);
			}
			if (newGem > 0) {
				PrefData.UpdateGem (newGem);
			}
			if (newSwordSpells > 0) {
				PrefData.UpdateSpellsSword (newSwordSpells);
			}

			Debug.Log ("[Return Old Data] Get Data to return success");
			// Done
			callback?.Invoke ();
		}


		/// <summary>
		/// Async: Fetch user cloud data. Compare Version.
		/// </summary>
		public void FetchCloudData (Action success = null, Action failed = null)
		{
			Debug.Log ("Start Fetch Cloud User");

			DatabaseReference dataDatabase = database.Child (GameCenter.Instance.GetUserId ());
			if (dataDatabase == null
			    || GameCenter.Instance.GetUserId ().Equals ("1000")
			    || !dataDatabase.Key.Equals (GameCenter.Instance.GetUserId ())) {
				Debug.Log ("Fetch User: No User Founded! Set Default Data Version = 0");
				failed?.Invoke ();
				return;
			}

			Debug.Log (string.Format ("Start Get Cloud Async Database: {0}",  dataDatabase.Key));
			bool timedOut = false;
			waitForTimeout = IEWaitToFetchUserData (() => {
				timedOut = true;
				failed?.Invoke ();
			});
			StartCoroutine (waitForTimeout);
			dataDatabase.GetValueAsync ().ContinueWithOnMainThread (task => {
				if (timedOut) {
					return;
				}
				if (task.IsFaulted) {
					Debug.Log ("Fetch User Error: Faulted.");

					StopWaitTimeout ();
					failed?.Invoke ();

				} else if (task.IsCompleted) {

					StopWaitTimeout ();

					DataSnapshot snap = task.Result;
					if ((snap != null) && (snap.Value != null)) {
						SyncCloudDataToLocal (snap.GetRawJsonValue (), success);
						if (gotNewMessage) {
							gotNewMessage = false;
							UpdateChildValue (string.Format ("{0}/message", GameCenter.Instance.GetUserId ()), string.Empty);
						}
					} else {
						Debug.Log (string.Format ("Fetch User Completed {0}: No data!", GameCenter.Instance.GetUserId ()));

						//Create new cloud data for new user.
						PrefData.ResetAllData ();

						FetchOldCloudData (() => {
							failed?.Invoke ();
							SaveDataToCloud (updateall: true);
						});
					}
				}
			});
		}

		System.Collections.IEnumerator IEWaitToFetchUserData (Action timeoutCallback)
		{
			Debug.Log ("Fetch User Cloud DataSnapShot... Waiting!");

			float timeout = 20.0f;
			while (timeout > 0.0f) {
				timeout -= Time.deltaTime;
				yield return null;
			}

			Debug.Log ("Fetch User Cloud DataSnapShot Failed: Timeout!");
			timeoutCallback?.Invoke ();
		}

		void StopWaitTimeout ()
		{
			Debug.Log ("Fetch User Cloud DataSnapShot... Stop Waiting!");
			if (waitForTimeout != null) {
				StopCoroutine (waitForTimeout);
			}
		}

		void SyncCloudDataToLocal (string value, Action callback)
		{
			Debug.Log (string.Format ("Fetch User Data: {0}", value));

			cloudData = cloudData.FromJson (value);

			if (cloudData != null) {
				if ((cloudData.message != null) && (cloudData.message.Data != null) && (cloudData.message.Data.Count > 0)) {
					PrefData.UnreadMail = JsonUtility.ToJson (cloudData.message);
					Debug.Log (string.Format ("New Mailbox: {0} Message", cloudData.message.Data.Count));
					cloudData.message.Data.Clear ();
					gotNewMessage = true;
				}

				if (cloudData.Data == null) {
					var tempOldBigData = JsonUtility.FromJson<OldCloudData> (value);
					if (tempOldBigData != null && tempOldBigData.Data != null && tempOldBigData.Data.Count >= 0) {
						cloudData.Data = new CloudData.DataVersion ();
						cloudData.Data.Version = new System.Collections.Generic.List<UserData> ();
						for (int i = 0; i < tempOldBigData.Data.Count; i++) {
							cloudData.Data.Version.Add (tempOldBigData.Data [i]);
						}
					}
				}
			}

			if (cloudData == null || cloudData.Data == null || cloudData.Data.Version == null || cloudData.Data.Version.Count == 0) {
				Debug.Log ("Fetch User: No Cloud Data To Sync");
				callback?.Invoke ();
				return;
			}

			var tempData = cloudData.MaxVersion;
			if (tempData == null) {
				Debug.Log ("Fetch User: No Data To Restore");
				callback?.Invoke ();
				return;
			}

			if (tempData.DVerion <= PrefData.DataVersion) {
				Debug.Log (string.Format ("Fetch User: Data is Up to date! {0} - {1}", tempData.AppVersion, tempData.DVerion));
				callback?.Invoke ();
				return;
			}

			LoadingIcon.Instance.Show ();
			StartCoroutine (OnSyncCloudDataToLocal (tempData, callback));
		}

		System.Collections.IEnumerator OnSyncCloudDataToLocal (UserData tempData, Action callback)
		{
			Debug.Log (string.Format ("Start Syncing Cloud Data To Local: DVersion {0}", tempData.DVerion));

			PrefData.SyncCloudToLocal (tempData);
			yield return new WaitForSeconds (0.5f);

			Debug.Log ("Fetch User: Restore User Data Successfully");
			NotificationText.Instance.Show ("Restore data successfully", NotificationText.NoticeType.Info);

			callback?.Invoke ();
		}

		/// <summary>
		/// Async: Save data to cloud.
		/// </summary>
		/// <param name="notify">Is notify save result.</param>
		public void SaveDataToCloud (bool notify = false, bool updateall = false)
		{
			if (!GameCenter.Instance.IsAuthencated ()) {
				Debug.Log ("Save Data Failed! User is not authenticated!");
				return;
			}

			if (string.IsNullOrEmpty (Utilities.GetGameVersion ())) {
				Debug.Log ("Save Data Failed: Empty Data.");
				return;
			}

			cloudData.CleanOldVersion ();

			if (cloudData.Data == null) {
				cloudData.Data = new CloudData.DataVersion ();
			} 

			if (cloudData.Data.Version == null) {
				cloudData.Data.Version = new System.Collections.Generic.List<UserData> ();
			}

			UserData localSaveData = PrefData.SaveLocalToCloud ();
			cloudData.Data.Version.Add (localSaveData);

			if (updateall) {
				string result = cloudData.ToJson ();
				Debug.Log (string.Format ("Saved All Data: {0}", result));
				UpdateChildValue (GameCenter.Instance.GetUserId (), result);
			} else {
				string result = JsonUtility.ToJson (cloudData.Data);
				Debug.Log (string.Format ("Saved Data Version: {0}", result));
				UpdateChildValue (DataChildPath, result);
			}


			if (notify) {
				if (!Utilities.IsNetworkAvailable ()) {
					Popup.Instance.ShowConfirmPopup (null, "Opps! No connection. Your data will be auto saved when the connection is ok.", false);
				} else {
					NotificationText.Instance.Show ("Backup data successfully!", NotificationText.NoticeType.Info);
				}
			}
		}

		void UpdateChildValue(string childID, string value)
		{
			if (string.IsNullOrEmpty(value)) {
				Instance.database.Child(childID).RemoveValueAsync();
			} else {
				Instance.database.Child(childID).SetRawJsonValueAsync(value);
			}
		}
	}
}
