/*
 * Title screen. It starts the GPGS manager, plays the main background track, and on a mouse
 * release or any touch loads Scene_Home. On Android and iPhone, taps are ignored until isAuth is
 * true.
 */
using UnityEngine;

public class JPS_Title : MonoBehaviour {

	public dfPanel pnTitle;
	public dfPanel mKorTitle;
	public GameObject mEngTitle;

	public bool mStartSceneChange;

	private void Awake()
	{
		MonoSingleton<JP_GPGSManger>.i.StartGPGS ();
	}

	void Start ()
	{	
		MonoSingleton<JPIMG_Audio>.i.StopFX ();
		MonoSingleton<JPIMG_Audio>.i.PlayBG (JPIMG_Audio.BG.Main);
	}
	
	void Update () 
	{	
		if (mStartSceneChange)
			return;
		
		if (Input.GetMouseButtonUp (0) || Input.touchCount > 0) {
			
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if (MonoSingleton<JP_GPGSManger>.i.isAuth == false)
					return;
			}

			MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

			Application.LoadLevel ("Scene_Home");
			// Set after LoadLevel so later frames skip the click and load until the scene changes.
			mStartSceneChange = true;
		}
	}

	void lbTouch_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		Application.LoadLevel ("Scene_Home");
	}
}
