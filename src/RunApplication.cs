/*
 * Bootstrap object that shows a loading camera and sets up the store key, Facebook and screen
 * rotation. Its Start coroutine waits for Android storage permission and requests the main OBB if
 * it is missing. Update polls each frame until the OBB and permission are both present, then calls
 * Step and loads the "Solar Walk" scene additively. When Step reaches stepsCount, the splash fades
 * out and this object destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Evrerel.MathLib;
using Random = UnityEngine.Random;

public class RunApplication : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start and cleared just before this object is destroyed. IsActive and Step rely
	/// on it, so Step does nothing before Start or after teardown.
	/// </summary>
	static RunApplication instance;
	int currentStep = 0;
	/// <summary>
	/// Each Step adds 1 / 4 = 0.25 to the reported progress. The splash fade begins once
	/// currentStep reaches 4.
	/// </summary>
	int stepsCount = 4;
	float splashAlpha = 1;
	LoadingCamera loadingCam;
	
	bool permissionsReady = true;
	bool alphaLaunch;

    // Receive result of permission request (all in one)
    bool permissionRequested = false;
    AndroidPermissions.PermissionResult onPermissionResultDelegate;
    AndroidJavaObject ObbPermissionPlugin;

    bool cameraDontClear = false;
	bool loading = false;
	
	void Awake()
	{
		StoreProvider.StoreKey = () => Evrerel.StoreParameters.StoreKey;
		InitAppsFlyer();
		InitAdWords();
		
		GameObject loadingPrefab = (GameObject)Resources.Load("LoadingScreen/LoadingCamera");
		// When the prefab is missing, the data folder's files and subfolders are logged to help
		// locate the build layout. In that case loadingCam stays null.
		if (loadingPrefab == null)
		{
			Debug.LogError("LoadingScreen/LoadingCamera prefab is null");

			Debug.LogError("Application.dataPath : " + Application.dataPath);	
			Debug.LogError("Utils.persistentDataPath : " + Utils.persistentDataPath);
			System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(Application.dataPath);

			if (dir.Exists)
			{
				System.IO.FileInfo[] dirFiles = dir.GetFiles();

				foreach (System.IO.FileInfo file in dirFiles)
					Debug.LogError("file : " + file.FullName);

				System.IO.DirectoryInfo[] subdirs = dir.GetDirectories();
				foreach (System.IO.DirectoryInfo subdir in subdirs)
					Debug.LogError("subdir : " + subdir.FullName);
			}
		}
		else
		{
			GameObject loadingObject =  Instantiate(loadingPrefab);
			loadingObject.name = "LoadingCamera";
			loadingCam = loadingObject.GetComponent<LoadingCamera>();
		}
            
        FB.Init(() => { FB.ActivateApp(); });

        Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		
		// Assigning the current orientation back to Screen.orientation fixes it at that value
		// instead of letting it auto-rotate.
		if (Utils.autorotateActive)
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else
		{
			Screen.orientation = Screen.orientation;
		}
	}

	void InitAppsFlyer()
	{
	}

	void InitAdWords()
	{
	}

	public static bool IsActive()
	{
		return instance != null;
	}
	
	/// <summary>
	/// For example, the first call reports 1 / 4 = 0.25, and the fourth reports 1 and sets
	/// alphaLaunch.
	/// </summary>
	public static void Step()
	{
		if (instance == null)
			return;
		
		instance.currentStep++;
		SSystem.ExternalFunctions.SetProgress((float)instance.currentStep/(float)instance.stepsCount);
		
		Debug.Log("instance.currentStep = "+instance.currentStep);
		if (instance.currentStep >= instance.stepsCount)
		{
			SSystem.ExternalFunctions.SetProgress(1f);
			
			instance.alphaLaunch = true;
		}
	}
	
	IEnumerator Start()
	{
		Evrerel.NativeLog.Log("RunApplication Start");
		instance = this;
		
		Application.backgroundLoadingPriority = ThreadPriority.High;
		// The frame rate is kept low while the loader runs.
		Application.targetFrameRate = 10;
			
		// First, check the permissions to see if we need to request and
		// explain why
        while (!AndroidPermissions.Instance.hasPermissions(AndroidPermissions.STORAGE))
        {
            if (!permissionRequested)
            {
                if (ObbPermissionPlugin == null)
                {
                    // Only the Java class wrapper is disposed here. The returned fragment instance
                    // is kept in ObbPermissionPlugin for later calls.
                    using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.vitotechnology.common.obbaccesspermissionplugin.ObbPermissionFragment"))
                    {
                        ObbPermissionPlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
                    }
                }

                if (ObbPermissionPlugin != null)
                {
                    permissionRequested = true;
                    ObbPermissionPlugin.Call<bool>("checkPermissionsAndShowAlert");
                }
			}

			yield return new WaitForEndOfFrame();
		}

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            UnityEngine.Debug.Log("External storage is not available!");
        }
        else
        {

            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            // The main OBB path is logged relative to the expansion directory by cutting off the
            // expansion path prefix.
            UnityEngine.Debug.Log("Main = ..." + ((mainPath == null) ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));

            if (mainPath == null)
            {
                // Starts the OBB download when the main expansion file is absent. Update will not
                // begin loading until a main path exists.
                GooglePlayDownloader.FetchOBB();
            }
        }
	}

	IEnumerator Wait()
	{
		// Loading is deferred to the end of the frame after Update calls Step.
		yield return new WaitForEndOfFrame();
		StartCoroutine(LoadLevel());
	}

	IEnumerator LoadLevel()
	{
		Application.LoadLevelAdditiveAsync("Solar Walk");
		yield break;
	}

	void Update()
	{
        bool loadAvaliable = false;

        // OBB presence and permission are re-checked every frame, so loading starts on the first
        // frame after both become true.
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            UnityEngine.Debug.Log("External storage is not available!");
        }
        else
        {

            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath != null)
            {
                loadAvaliable = true;
            }
        }

        loadAvaliable = loadAvaliable && AndroidPermissions.Instance.hasPermissions(AndroidPermissions.STORAGE);
        // The loading flag makes sure Step and the scene load are triggered only once.
        if (!loading)
        {
            if (loadAvaliable && permissionsReady)

            {
                loading = true;
                Step();

                StartCoroutine(Wait());
            }
        }

		if (alphaLaunch)
		{
			if (!cameraDontClear && loadingCam != null)
			{
				// The loading camera stops clearing the screen so the loaded scene can show
				// through while the splash fades.
				loadingCam.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
			}
			if (splashAlpha == 0)
			{
				if (loadingCam!= null)
					loadingCam.gameObject.SetActive(false);
					
				// Once the splash is fully faded, the loader object is destroyed and instance is
				// cleared, so IsActive then returns false.
				DestroyImmediate(instance.gameObject);
				instance = null;
			}
			else
			{
				// deltaTime is clamped to 0.01, so the step passed to go_to is at most 0.02 per
				// frame. A long frame therefore cannot skip most of the fade.
				float td = Mathf.Clamp(Time.deltaTime, 0, 0.01f);
				
				MathEx.go_to(ref splashAlpha, 0, td*2);

				if (loadingCam!= null)
				{
					loadingCam.logo.alpha = splashAlpha;
					loadingCam.background.alpha = splashAlpha;
				}
			}
		}
	}
}
