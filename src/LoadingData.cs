/*
 * Drives the startup load: Awake initialises CloudManager, and Start schedules LoadCloudData one
 * second later. LoadCloudData shows the loading icon, starts the progress coroutine and logs in
 * through GameCenter, whose callbacks choose what happens next. A successful login with network
 * fetches cloud data; a failed login or no connection shows popups that retry login, quit or skip.
 * Every path that does not quit or retry ends in LoadLocalData. That calls the subclass's
 * InitLocalData, whose completion stops the progress coroutine, hides the icon and calls
 * ReadyToPlay.
 */
using Sydelio.CloudData;
using System;
using System.Collections;
using UnityEngine;

public abstract class LoadingData : MonoBehaviour
{
    /// <summary>
    /// Non-null once the progress coroutine has started; ShowLoadingProgress checks it to avoid a
    /// second copy, and OnLocalDataInitCompleted uses it to stop the coroutine.
    /// </summary>
    IEnumerator loadingProgress;

    protected virtual void Awake()
    {
        CloudManager.Init();
    }

    protected virtual void Start()
    {
        // Invoke finds the method by its name string, so renaming LoadCloudData without changing
        // this string stops the load with no compile error.
        Invoke("LoadCloudData", 1.0f);
    }

    protected abstract void InitLocalData(Action completedCallback);
    protected abstract void ShowLoadingIcon();
    protected abstract void HideLoadingIcon();
    protected abstract void ShowConfirmPopup(Action yesAction, Action noAction,
                            string content, string header, string yesTitle, string noTitle);
    protected abstract IEnumerator IELoadingProgress();
    protected abstract void ReadyToPlay();

    private bool NetworkAvailable { get { return !(Application.internetReachability == NetworkReachability.NotReachable); } }

    private void LoadCloudData()
    {
        Debug.Log("Start Load Cloud Data");
        ShowLoadingIcon();
        GameCenter.Instance.Login(OnLoggedSuccess, OnLoggedFailture);
        ShowLoadingProgress();
    }

    private void OnLoggedSuccess()
    {
        // A success callback alone is not enough: an unauthenticated result is sent down the
        // failure path.
        if (!GameCenter.Instance.IsAuthencated())
        {
            Debug.Log("Authenticate return Default Unity User: Lerpz - 1000");
            OnLoggedFailture();
            return;
        }

        Debug.Log("Authenticate Successfully");

        if (NetworkAvailable)
        {
            // The same callback is passed for fetch success and failure, so local loading goes
            // ahead either way.
            CloudManager.Instance.FetchCloudData(CheckDataCallback, CheckDataCallback);
        }
        else
        {
            NoInternetWarning();
        }
    }

    private void CheckDataCallback()
    {
        Debug.Log("Fetch User Completed");

        if (!PrefData.HasDataVersion)
            PrefData.DataVersion = 0;

        LoadLocalData();
    }

    private void OnLoggedFailture()
    {
        Debug.Log("Authenticate Failed");

        if (NetworkAvailable)
        {
            // Login restarts the whole cloud flow from LoadCloudData, while Skip goes straight to
            // local data.
            ShowConfirmPopup(LoadCloudData, LoadLocalData, "Login to backup & restore your data to Cloud?", string.Empty, "Login", "Skip");
        }
        else
        {
            NoInternetWarning();
        }
    }

    private void NoInternetWarning()
    {
        // With no stored data version, Yes quits the application and Skip loads local data;
        // otherwise local data loads with no prompt.
        if (!PrefData.HasDataVersion)
        {
            ShowConfirmPopup(Application.Quit, LoadLocalData, "No internet connection!\nTurn on it to restore your last backup.", string.Empty, "Yes", "Skip");
        }
        else
        {
            LoadLocalData();
        }
    }

    private void LoadLocalData()
    {
        Debug.Log("Start Load Local Data");
        ShowLoadingProgress();
        InitLocalData(OnLocalDataInitCompleted);
    }

    protected void OnLocalDataInitCompleted()
    {
        // The field is not cleared after stopping, so ShowLoadingProgress will not start the
        // coroutine again on this instance.
        if (loadingProgress != null)
        {
            StopCoroutine(loadingProgress);
        }

        HideLoadingIcon();
        ReadyToPlay();
    }

    private void ShowLoadingProgress()
    {
        // LoadCloudData and LoadLocalData both call this method on the same startup path, so this
        // check keeps a single coroutine running.
        if (loadingProgress != null)
        {
            return;
        }

        loadingProgress = IELoadingProgress();
        StartCoroutine(loadingProgress);
    }

}
