/*
 * Added to every form by UGuiFormLogic.OnInit. At Start it localizes each Text that has content,
 * using that content as the key. It also adds a button sound to every Button click and Dropdown
 * change under the object, inactive ones included. OnDestroy removes those listeners, and only
 * components present at Start are covered.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGuiController : MonoBehaviour
{
    void Start()
    {
        var textArray = GetComponentsInChildren<Text>(true);
        for (int i = 0; i < textArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(textArray[i].text))
            {
                string t = BralaVik.GameEntry.Localization.GetString(textArray[i].text);
                BralaVik.GameEntry.LocalizeComponent.InitLocalizeTxt(textArray[i], textArray[i].text);
            }
        }

        Button[] btnArray = GetComponentsInChildren<Button>(true);
        foreach (Button btn in btnArray)
        {
            // This sound listener sits alongside any listener the form adds itself, so one click
            // runs both.
            btn.onClick.AddListener(OnButtonClickSound);
        }

        Dropdown[] ddArray = GetComponentsInChildren<Dropdown>(true);
        foreach (var dd in ddArray)
        {
            dd.onValueChanged.AddListener(OnDropdownValueChanged);
        }

    }


    void OnDropdownValueChanged(int arg0)
    {
        BralaVik.GameSoundManager.Instance.PlayUISound("Effect_UI_Button", false);
    }

    void OnButtonClickSound()
    {
        BralaVik.GameSoundManager.Instance.PlayUISound("Effect_UI_Button", false);
    }

    void OnDestroy()
    {
        Button[] btnArray = GetComponentsInChildren<Button>(true);
        foreach (Button btn in btnArray)
        {
            btn.onClick.RemoveListener(OnButtonClickSound);
        }

        Dropdown[] ddArray = GetComponentsInChildren<Dropdown>(true);
        foreach (var dd in ddArray)
        {
            dd.onValueChanged.RemoveListener(OnDropdownValueChanged);
        }

    }



}
