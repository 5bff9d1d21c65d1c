/*
 * Runs the splash screen. It calls StartGPGS, sets the language flag from the system language and
 * picks a background sprite. It moves to Scene_Title on a tap or after the one-second timer, but
 * on Android and iOS only once isAuth is true.
 */
using UnityEngine;

public class JPS_Logo : MonoBehaviour
{
    //Logo
    public dfPanel pnTitle;
    public dfPanel mKorTitle;
    public GameObject mEngTitle;

    public bool mStartSceneChange = false;
    public float mTimer = 1f;

    // Awake
    void Awake()
    {
        MonoSingleton<JP_GPGSManger>.i.StartGPGS();

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            // Local is false only for a Korean system language; any other language selects the
            // English strings.
            MonoSingleton<JP_GameData>.i.Local = false;
        }
        else
        {
            MonoSingleton<JP_GameData>.i.Local = true;
        }
    }

    // 시작
    void Start()
    {
        MonoSingleton<JPIMG_Audio>.i.StopFX();
        MonoSingleton<JPIMG_Audio>.i.PlayBG(JPIMG_Audio.BG.Main);

        mKorTitle.IsVisible = true;
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            pnTitle.BackgroundSprite = "sky_eng";
        }
        else
        {
            pnTitle.BackgroundSprite = "SkyBackground";
        }
    }




    // Update
    void Update()
    {
        if (mStartSceneChange == true)
            return;

        if( Input.GetMouseButtonUp(0) || Input.touchCount > 0 )
        {
            // On Android and iOS a tap is ignored until isAuth is true; other platforms skip this
            // check.
            if (MonoSingleton<JP_GPGSManger>.i.isAuth == false && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                return;

            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
            Application.LoadLevel("Scene_Title");
            // Stops later taps from loading the scene again.
            mStartSceneChange = true;
        }

        mTimer -= Time.deltaTime;
        // While mobile auth is pending the timer keeps falling below zero, so the load happens on
        // the first frame isAuth is true. Setting mTimer to 9990 afterwards keeps the load from
        // repeating on the next frames.
        if( mTimer <= 0.0f )
        {
            if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
            {
                if( MonoSingleton<JP_GPGSManger>.i.isAuth == true )
                {
                    Application.LoadLevel("Scene_Title");
                    mTimer = 9990.0f;
                }
            }
            else
            {
                Application.LoadLevel("Scene_Title");
                mTimer = 9990.0f;
            }
        }
    }

    // 터치했을 때 홈으로 이동한다.
    void lbTouch_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        Application.LoadLevel("Scene_Home");
    }
}
