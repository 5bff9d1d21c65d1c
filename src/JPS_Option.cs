/*
 * Runs the options screen. Start applies localized labels, copies the music, sound and language
 * settings from JP_GameData into the checkboxes, and only then attaches the CheckChanged handlers.
 * Each handler writes the checkbox state back to JP_GameData and plays a click. Sound and music
 * also stop the matching audio when they are switched off, and the language box reapplies the
 * labels at once. Reset calls InitSystem and returns to the title scene.
 */
using UnityEngine;

public class JPS_Option : MonoBehaviour {

	public dfLabel lbTitle;
	public dfCheckbox cbMusic;
	public dfCheckbox cbSound;
	public dfCheckbox cbLocal;
	public dfLabel lbVersion;

	public dfButton btBack;
	public dfButton btReset;

	void Start ()
	{
		Localizing ();

		btBack.Click += btBack_Click; 
		btReset.Click += btReset_Click; 

		// No CheckChanged handler is attached yet, so these assignments cannot run the handlers or
		// write settings back.
		cbSound.IsChecked = MonoSingleton<JP_GameData>.i.PlaySound;
		cbMusic.IsChecked = MonoSingleton<JP_GameData>.i.PlayMusic;
		cbLocal.IsChecked = MonoSingleton<JP_GameData>.i.Local;


		cbMusic.CheckChanged += cbMusic_CheckChanged;
		cbSound.CheckChanged += cbSound_CheckChanged;
		cbLocal.CheckChanged += cbLocal_CheckChanged;

		// The version label is a fixed string set here.
		lbVersion.Text = "v1.0.0";
	}

	void Update () {
	
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.LoadLevel ("Scene_Home");
	}

	void Localizing()
	{
		//한글, 영어 처리
		if (MonoSingleton<JP_GameData>.i.Local) {
			
			lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[1].English;
			cbMusic.Text = MonoSingleton<JP_GameData>.i.LocalStrings[2].English;
			cbSound.Text = MonoSingleton<JP_GameData>.i.LocalStrings[3].English;
			cbLocal.Text = MonoSingleton<JP_GameData>.i.LocalStrings[4].English;
		}
		else
		{
			lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[1].Korean;
			cbMusic.Text = MonoSingleton<JP_GameData>.i.LocalStrings[2].Korean;
			cbSound.Text = MonoSingleton<JP_GameData>.i.LocalStrings[3].Korean;
			cbLocal.Text = MonoSingleton<JP_GameData>.i.LocalStrings[4].Korean;
		}
	}

	void cbSound_CheckChanged(dfControl control, bool value)
	{
		// The setting is taken from cbSound.IsChecked rather than the value argument.
		MonoSingleton<JP_GameData>.i.PlaySound = cbSound.IsChecked;

		if (MonoSingleton<JP_GameData>.i.PlaySound == false) {
			MonoSingleton<JPIMG_Audio>.i.StopFX ();
		}
			

		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		Debug.Log (MonoSingleton<JP_GameData>.i.PlaySound);
	}

	void cbMusic_CheckChanged(dfControl control, bool value)
	{
		// StopBG is called only when music is turned off; turning it on does not start background
		// music here.
		MonoSingleton<JP_GameData>.i.PlayMusic = cbMusic.IsChecked;

		if (MonoSingleton<JP_GameData>.i.PlayMusic == false) {
			MonoSingleton<JPIMG_Audio>.i.StopBG ();
		}
		
		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		Debug.Log (MonoSingleton<JP_GameData>.i.PlayMusic);
	}

	void cbLocal_CheckChanged(dfControl control, bool value)
	{
		MonoSingleton<JP_GameData>.i.Local = cbLocal.IsChecked;

		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);
		// Relabels the current screen in the new language without reloading the scene.
		Localizing();

		Debug.Log (MonoSingleton<JP_GameData>.i.Local);
	}

	void btBack_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		//Efx
		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		Application.LoadLevel ("Scene_Home");
	}

	void btReset_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		//Efx
		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		// After the shared data is reinitialized, Scene_Title is loaded instead of Scene_Home.
		MonoSingleton<JP_GameData>.i.InitSystem ();

		Application.LoadLevel ("Scene_Title");
	}
}
