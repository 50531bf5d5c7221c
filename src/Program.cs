/*
 * Start bumps the launch counter, loads the config and sets the VR mode and volumes. It then loads
 * static data from a spreadsheet, or from a resource when Offline. OnStaticDataLoaded stores that
 * data and points text lookups at it. It then starts Launch, which builds the Model and
 * initializes the controller and view with it. Static data must exist before Launch, since both
 * inits receive it.
 */
using System.Collections;
using App.Controllers;
using App.Models;
using GoogleDocs;
using HTTP;
using Newtonsoft.Json;
using ResourcesManager;
using UnityEngine;
using Unity.Components.Logs;
using Localization;
using Utils;

public class Program : MonoBehaviour
{
    public bool Offline = false;

    public OVRSwitcher.OVRMode OVRMode;

    public bool RunScenario = true;

    public const string APP_START_KEY = "R1_START_KEY";

    int _launchIndex = -1;

    /// <summary>
    /// The first read adds one to the persisted counter and saves it; later reads return the cached
    /// value. A stored 0 yields 1 on the first run.
    /// </summary>
    public int LaunchIndex
    {
        get
        {
            if (_launchIndex == -1)
            {
                _launchIndex = PlayerPrefs.GetInt(APP_START_KEY, 0);
                _launchIndex++;
                PlayerPrefs.SetInt(APP_START_KEY, _launchIndex);
            }

            return _launchIndex;
        }
    }

    void Start()
    {
        Log.Debug("program start {0}", LaunchIndex);

        if (!Application.isEditor)
            Screen.lockCursor = true;

        Program.LoadConfig(out Accessor.Config);

        // The inspector's mode overrides the config only inside the editor.
        if (Application.isEditor && OVRMode != Accessor.Config.OVRMode)
            Accessor.Config.OVRMode = OVRMode;

        // -1 is Unity's SleepTimeout.NeverSleep, keeping the screen on.
        Screen.sleepTimeout = -1;

        OVRSwitcher.Switch(Accessor.Config.OVRMode);
        
        if (!OVRSwitcher.IsOVR())
        {
        }

        Cardboard.SDK.Recenter();

        var base3DGameObject = Unity.Components.SoundsManager.Sound.Base3DGameObject;
        var baseGameObject = Unity.Components.SoundsManager.Sound.BaseGameObject;

        Unity.Components.SoundsManager.Sound.MusicVolume = Accessor.Config.MusicVolume;
        Unity.Components.SoundsManager.Sound.VoiceVolume = Accessor.Config.VoiceVolume;
        Unity.Components.SoundsManager.Sound.UIVolume = Accessor.Config.UIVolume;

        Log.Debug("loading static data...");
        Accessor.HTTPLoader = HTTPLoader.Create(Accessor.SystemGObject);

        if (! Offline)
        {
            var loader = new GSLoader(Accessor.HTTPLoader);
            loader.LoadAllSheets(Accessor.Config.StaticDataSheetID, OnStaticDataLoaded);
        }
        else
        {
            // A missing asset leaves content empty, which LoadStaticData treats as failure and
            // answers with default data.
            var tempdata = ResourcesManager.Resources.Load(Accessor.Config.StaticDataPath) as TextAsset;
            var content = string.Empty;
            if (tempdata != null)
                content = tempdata.text;

            OnStaticDataLoaded(content, false);
        }

    }

    IEnumerator Launch()
    {
        Log.Debug("init mvc...");
        Accessor.Model = new Model();
        Accessor.Model.LaunchIndex = LaunchIndex;
        var view = Accessor.View;
        // The controller is initialized before the view, which then receives it.
        Accessor.Controller.Init(Accessor.Model, Accessor.View, Accessor.StaticData);
        Log.Debug("init mvc...ok");
        view.Init(Accessor.Model, Accessor.View, Accessor.Controller, Accessor.StaticData);

        if (RunScenario)
            StartCoroutine(Accessor.Controller.PlayScenario());

        // With no earlier yield, the whole body runs inside the StartCoroutine call.
        yield break;
    }

    /// <summary>
    /// The success flag is ignored; only an empty json decides fallback.
    /// </summary>
    void OnStaticDataLoaded(string json, bool success)
    {
        Log.Debug("staticdata='{0}'", json);
        App.Data.StaticData data;
        var loaded = Program.LoadStaticData(json, out data);

        if (loaded)
            Log.Debug("loading static data...ok");

        Accessor.StaticData = data;
        // From here on, text resources resolve through StaticData.TryGetText, with
        // case-insensitive keys.
        TextResources.SetResourcesAccessHandler(data.TryGetText);

        StartCoroutine(Launch());
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Pausing freezes scaled time and audio; resuming sets timeScale to 1, not to any
            // earlier value.
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
        else
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }

    public static bool LoadStaticData(string json, out App.Data.StaticData data)
    {
        if (string.IsNullOrEmpty(json))
        {
            Log.Warning("loading static data...fail, using default data");
            data = new App.Data.StaticData();
            return false;
        }

        data = JsonConvert.DeserializeObject<App.Data.StaticData>(json, GlobalSettings.SerializerSettings);
        return true;
    }

    /// <summary>
    /// Without a config file, a default Config is returned along with false; Start ignores that
    /// result.
    /// </summary>
    public static bool LoadConfig(out Config config)
    {
        var jsonconfig = string.Empty;
        if (ResourcesManager.Resources.LoadNotBakedText("configs/config.json", out jsonconfig))
        {
            config = JsonConvert.DeserializeObject<Config>(jsonconfig, GlobalSettings.SerializerSettings);
            return true;
        }
        else
        {
            config = new Config();
            return false;
        }
    }

    IEnumerator WaitForOVR()
    {
        Log.Debug("waiting for loading timeout...");
        // WaitForSeconds uses scaled time, so the wait stalls while timeScale is 0.
        yield return new WaitForSeconds(Accessor.Config.LoadingTimeout);
        Log.Debug("waiting for loading timeout...done");
    }
}
