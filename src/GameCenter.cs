/*
 * Persistent component that sets up Google Play Games and handles sign-in through Unity's Social
 * API. Awake configures the platform once, requesting email, and activates it so that
 * Social.localUser goes through it. Login, the user getters and IsAuthencated all read
 * Social.localUser, and the getters return null until authentication succeeds.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter : MonoBehaviour
{
	#region Common

	public static GameCenter Instance {
		get;
		private set;
	}

	/// <summary>
	/// Only the first instance claims Instance, survives scene loads and initializes the platform;
	/// later instances skip all three steps.
	/// </summary>
	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
			InitPlayGame ();
		}
	}

	void InitPlayGame()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.RequestEmail ()
			.Build ();
		PlayGamesPlatform.InitializeInstance (config);
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate ();
	}

	#endregion

	/// <summary>
	/// On success the user ID is tracked and successAction runs before popup gravity is set; on
	/// failure only failAction runs. Both callbacks are optional.
	/// </summary>
	public void Login (Action successAction = null, Action failAction = null)
	{
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				// Handle success login

				Tracking.TrackingUserProperty(Tracking.UserProperties.user_id, GetUserId());

				Debug.Log (string.Format("Sign in succesfully. ID: {0} - UName: {1} ", GetUserId(), GetUserName()));

				if (successAction != null) {
					successAction.Invoke ();
				}

				var tempPGeme = Social.Active as PlayGamesPlatform;
				if (tempPGeme != null) {
					tempPGeme.SetGravityForPopups (Gravity.TOP);
				}
			} else {
				// Handle fail login

				Debug.Log ("Sign in fail");
				if (failAction != null) {
					failAction.Invoke ();
				}
			}
		});
	}

	public void Logout ()
	{
		PlayGamesPlatform.Instance.SignOut ();
	}

	/// <summary>
	/// Requires both an authenticated local user and an ID other than "1000".
	/// </summary>
	public bool IsAuthencated ()
	{
		return Social.localUser.authenticated && !Social.localUser.id.Equals("1000");
	}

	public string GetUserName ()
	{
		if (!Social.localUser.authenticated) {
			return null;
		}
		IUserProfile who = Social.localUser;
		return who.userName;
	}

	public string GetUserId ()
	{
		if (!Social.localUser.authenticated) {
			return null;
		}
		IUserProfile who = Social.localUser;
		return who.id;
	}
}
