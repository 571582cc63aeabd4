/*
 * Drives the startup menu. Awake sets the frame rate and log level, and Start fades the cover
 * image out and starts the social, analytics and score services. A coroutine then plays the intro
 * sound and, about two seconds later, moves to the game scene as a new or resumed game depending
 * on whether a resume save exists.
 */
using BRAROZA;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private Image fadeImage;
    [SerializeField]
    private AudioSource introSound;

    private void Awake(){
        Application.targetFrameRate = 60;

        //If its a debug build, show all logs
        if (BuildParameters.DebugBuild)
        {
            Log.Priority = DebugPriority.Debug;
        }

        //Otherwise assure they are all hidden
        else
        {
            Log.Priority = DebugPriority.Nothing;
        }

        DalneRix.SetDirty();
    }

    void Start(){
        fadeImage.gameObject.SetActive(true);

        // Subscribes the helper to Gigya events, and OnDestroy calls Stop to remove those handlers
        // again.
        MainMenuGigyaHelper.Instance.Start();

        InitSocialAndNetworking();
        DG.Tweening.ShortcutExtensions46.DOFade(fadeImage, 0, 0.15f);
        StartCoroutine(StartDelayer());
    }

    IEnumerator StartDelayer(){
        yield return new WaitForSeconds(0.1f);

        Settings.SoundLevel lvl = Settings.GetValue<Settings.SoundLevel>(Settings.SoundKey);                
        // The stored sound level setting is mapped to a numeric volume by the audio manager.
        introSound.volume = DalneRix.Instance.simpleAudioManager.GetSoundLevel(lvl);

        introSound.Play();

        yield return new WaitForSeconds(2f);

        SceneTransitionManager.GameStartMode mode = SceneTransitionManager.GameStartMode.newGame;

        if (PersistenceHelper.CheckPersistentDataPath(SaveGameManager.SavePackageKey_Resume))
        {
            mode = SceneTransitionManager.GameStartMode.resumeGame;
        }

        //Goto game scene
        DalneRix.Instance.sceneTransitionManager.ResumeGame(mode);
    }

    private void OnDestroy()
    {
        MainMenuGigyaHelper.Instance.Stop();
    }

    private void InitSocialAndNetworking(){
        Analytics.Initialize();

        ScoreManager.Instance.Start();
    
        ScoreManager.Instance.loadData();
    }
}
