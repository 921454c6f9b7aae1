/*
 * Runs the settings popup. Each open looks up the child controls, wires the music, sound and close
 * buttons, fills the language dropdown and shows the current music and sound state. A toggle flips
 * the saved setting, mutes or unmutes the matching sound group, and redraws the state. The
 * listeners added in OnOpen are removed in OnClose, so repeated opens don't stack click handlers.
 */
using GameFramework;
using BralaVik;
using Game.GameFramework.Extensions.UI;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingUIForm : UGuiFormLogic
{
    private UnityEngine.GameObject musicOnImageObj;
    private UnityEngine.GameObject musicOffImageObj;
    private UnityEngine.GameObject musicOnTextObj;
    private UnityEngine.GameObject musicOffTextObj;
    private UnityEngine.GameObject soundOnImageObj;
    private UnityEngine.GameObject soundOffImageObj;
    private UnityEngine.GameObject soundOnTextObj;
    private UnityEngine.GameObject soundOffTextObj;
    private UnityEngine.UI.Button musicButton;
    private UnityEngine.UI.Button soundButton;
    private UnityEngine.UI.Button closeButton;
    private UnityEngine.UI.Dropdown languageDropdown;
    private DOTweenAnimation[] mUIAnimations;


    protected internal override void OnInit(object data)
    {
        base.OnInit(data);
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        // Looked up on every open from the transforms cached at init. Each name read with
        // .gameObject must exist under the form.
        languageDropdown = GetChildComponent<Dropdown>("LanguangeDropdown");
        musicOnImageObj = GetChildComponent<Image>("Image_MusicOn").gameObject;
        musicOffImageObj = GetChildComponent<Image>("Image_MusicOff").gameObject;
        musicOnTextObj = GetChildComponent<Text>("Text_MusicOn").gameObject;
        musicOffTextObj = GetChildComponent<Text>("Text_MusicOff").gameObject;
        soundOnImageObj = GetChildComponent<Image>("Image_SoundOn").gameObject;
        soundOffImageObj = GetChildComponent<Image>("Image_SoundOff").gameObject;
        soundOnTextObj = GetChildComponent<Text>("Text_SoundOn").gameObject;
        soundOffTextObj = GetChildComponent<Text>("Text_SoundOff").gameObject;
        musicButton = GetChildComponent<UnityEngine.UI.Button>("Button_Music");
        soundButton = GetChildComponent<UnityEngine.UI.Button>("Button_Sound");
        closeButton = GetChildComponent<UnityEngine.UI.Button>("Button_close");

        musicButton.onClick.AddListener(OnMusicButtonClick);
        soundButton.onClick.AddListener(OnSoundButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);

        DoPlay("in");

        // InitLanguage and RefreshSetting read the fields set above, so they must run after the
        // lookup.
        InitLanguage();
        RefreshSetting();


    }

    /// <summary>
    /// Reads the setting before toggling it: a group that was on is muted by the click.
    /// </summary>
    private void OnSoundButtonClick()
    {
        bool isSoundOn = Logic.Setting.IsSoundOn();
        if (isSoundOn)
        {
            Logic.Setting.CloseSound();
        }
        else
        {
            Logic.Setting.OpenSound();
        }
        GameEntry.Sound.Mute("UISound", isSoundOn);
        RefreshSetting();
    }

    /// <summary>
    /// Reads the setting before toggling it: a group that was on is muted by the click.
    /// </summary>
    private void OnMusicButtonClick()
    {
        bool isMusicOn = Logic.Setting.IsMusicOn();
        if (isMusicOn)
        {
            Logic.Setting.CloseMusic();
        }
        else
        {
            Logic.Setting.OpenMusic();
        }

        //Music
        GameEntry.Sound.Mute("Music", isMusicOn);
        RefreshSetting();

    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);

        soundButton.onClick.RemoveListener(OnSoundButtonClick);
        musicButton.onClick.RemoveListener(OnMusicButtonClick);
        closeButton.onClick.RemoveListener(OnCloseButtonClick);

        RewindAnimation();
    }

    private void OnCloseButtonClick()
    {
        StartCoroutine(WaitAnimation());
    }

    System.Collections.IEnumerator WaitAnimation()
    {
        // The form closes 0.6 seconds after the click, through a coroutine on this form.
        yield return new WaitForSeconds(0.6f);
        GameUIManager.Instance.CloseUI(this);
    }

    /// <summary>
    /// Each On object is shown while its setting is off, and each Off object while it is on. With
    /// music on, Image_MusicOff and Text_MusicOff are visible.
    /// </summary>
    private void RefreshSetting()
    {
        bool isMusicOn = Logic.Setting.IsMusicOn();
        bool isSoundOn = Logic.Setting.IsSoundOn();

        musicOnImageObj.SetActive(!isMusicOn);
        musicOffImageObj.SetActive(isMusicOn);
        musicOnTextObj.SetActive(!isMusicOn);
        musicOffTextObj.SetActive(isMusicOn);

        soundOnImageObj.SetActive(!isSoundOn);
        soundOffImageObj.SetActive(isSoundOn);
        soundOnTextObj.SetActive(!isSoundOn);
        soundOffTextObj.SetActive(isSoundOn);
    }




    private void InitLanguage()
    {
        if (languageDropdown == null)
        {
            return;
        }

        string currentLan = LocalizationManager.CurrentLanguage;
        // Sources are reloaded only when none are registered yet.
        if (LocalizationManager.Sources.Count == 0)
        {
            LocalizationManager.UpdateSources();
        }

        List<string> lans = LocalizationManager.GetAllLanguages(true);

        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(lans);
        // IndexOf gives -1 when the current language is not in the list. OnValueChanged treats a
        // negative index as 0.
        languageDropdown.value = lans.IndexOf(currentLan);

        // Removing before adding leaves exactly one OnValueChanged listener, however often the
        // form opens.
        languageDropdown.onValueChanged.RemoveListener(OnValueChanged);
        languageDropdown.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(int index)
    {
        if (index < 0)
        {
            index = 0;
            languageDropdown.value = index;
        }
        // The option text is a language name from GetAllLanguages. The saved value is read back
        // from LocalizationManager after it has been set.
        string selecttext = languageDropdown.options[index].text;
        LocalizationManager.CurrentLanguage = selecttext;
        BralaVik.Logic.Setting.SaveLanguage(I2.Loc.LocalizationManager.CurrentLanguage);
    }
}
