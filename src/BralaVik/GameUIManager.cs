/*
 * Wraps the framework's UI component in a singleton, created on first access, that opens forms by
 * short asset names into named groups and remembers one completion callback per form. Each open
 * call turns the short name into a full asset path, stores the caller's callback under that path,
 * then asks GameEntry.UI to open the form. When openUISuccess is invoked with an open-success
 * event, the callback stored for that form's path gets the event's user data. Closing a form drops
 * its stored callback.
 */
using System;
using System.Collections.Generic;
using Game.GameFramework.Extensions.UI;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    public class GameUIManager
    {
        /// <summary>
        /// The constructor subscribes OnOpenUISuccess here, so whatever invokes this delegate
        /// drives the callbacks.
        /// </summary>
        public Action<GameEventArgs> openUISuccess;
        private object uiData;

        /// <summary>
        /// Keyed by resolved asset path, and PushUI writes through the indexer: opening the same
        /// form again before it finishes replaces the earlier callback.
        /// </summary>
        private Dictionary<string, OpenUISuccessCallback> mUIFormDict;

        private static GameUIManager instance;

        private GameUIManager()
        {
            mUIFormDict = new Dictionary<string, OpenUISuccessCallback>();
            openUISuccess += OnOpenUISuccess;
        }

        public static GameUIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameUIManager();
                }

                return instance;
            }
        }

        public void OpenUIForm(string uiAssetName, object userData,OpenUISuccessCallback openUISuccess=null)
        {
            OpenUIForm(uiAssetName, "ui", userData,openUISuccess);
        }

        public void OpenLoadingUIForm(string uiAssetName, LoadingParam param, OpenUISuccessCallback openUISuccess)
        {
            OpenUIForm(uiAssetName, "loading", param, openUISuccess);
        }

        public void OpenResourceBar(string uiAssetName,ResourceBarParam userData,OpenUISuccessCallback openUISuccess=null)
        {
            // Opens only when no form with this asset is already loaded, so repeated calls never
            // stack a second bar.
            UIForm ui = GameEntry.UI.GetUIForm(Utility.Asset.GetUIFormAsset(uiAssetName));
            if (ui == null)
            {
                OpenUIForm(uiAssetName, "resourceBar", userData, openUISuccess);
            }
        }

        public void OpenPopUIForm(string uiAssetName,object userData,OpenUISuccessCallback openUISuccess=null)
        {
            OpenUIForm(uiAssetName, "pop", userData,openUISuccess);
        }


        public void OpenReadyUIForm()
        {
            OpenUIForm("U_ReadyUI", "pop", null, null);
        }

        public void ShowTip(string tip)
        {
            // Tips skip PushUI, so no completion callback is stored for them.
            GameEntry.UI.OpenUIForm(Utility.Asset.GetUIFormAsset("U_TipMessageUI"), "msg", tip);
        }

        public void OpenUIForm(string uiAssetName, string uiGroup, object userData,OpenUISuccessCallback openUISuccess=null)
        {
            
            uiAssetName = Utility.Asset.GetUIFormAsset(uiAssetName);
            // Storing the callback before the open request means the entry is already in place
            // when the success event arrives.
            PushUI(uiAssetName, openUISuccess);
            GameEntry.UI.OpenUIForm(uiAssetName, uiGroup, userData);
        }

        private void OnOpenUISuccess(GameEventArgs e)
        {
            // The direct cast throws for any other event type, so only open-success events should
            // reach this handler.
            OpenUIFormSuccessEventArgs args = (OpenUIFormSuccessEventArgs) e;
            if (args != null)
            {
                UGuiFormLogic uiFormLogic = (UGuiFormLogic) args.UIForm.Logic;
                // The form's asset name is the resolved path that PushUI stored, so the two keys
                // match.
                if (mUIFormDict.ContainsKey(uiFormLogic.UIForm.UIFormAssetName))
                {
                    OpenUISuccessCallback callback = mUIFormDict[uiFormLogic.UIForm.UIFormAssetName];
                    if (callback != null && callback.openUIComplete != null)
                    {
                        callback.openUIComplete(args.UserData);
                    }
                }
            }
        }

        private void PushUI(string uiAssetName,OpenUISuccessCallback callback)
        {
            mUIFormDict[uiAssetName] = callback;
        }

        public void OpenTipUIForm(object key)
        {
            GameEntry.UI.OpenUIForm(Utility.Asset.GetUIFormAsset(UINameConst.TipMessageUI),"msg",key);
        }
        

        public void CloseUI(UGuiFormLogic uiFormlogic)
        {
            // A logic that is inactive or disabled is left open, and its callback is kept.
            if (uiFormlogic != null && uiFormlogic.isActiveAndEnabled)
            {
                GameEntry.UI.CloseUIForm(uiFormlogic.UIForm);
                if (mUIFormDict.ContainsKey(uiFormlogic.UIForm.UIFormAssetName))
                {
                    mUIFormDict.Remove(uiFormlogic.UIForm.UIFormAssetName);
                }
            }
        }

        public void CloseResourceBar(string uiName)
        {
            CloseUI(uiName);
        }

        public void CloseUI(string uiName)
        {
            var name = Utility.Asset.GetUIFormAsset(uiName);
            UIForm ui = GameEntry.UI.GetUIForm(name);
            if (ui != null && ui.isActiveAndEnabled)
            {
                GameEntry.UI.CloseUIForm(ui);
            }

            // Runs even when the form was not found or not active, so this also clears a callback
            // for a form still loading.
            if (mUIFormDict.ContainsKey(name))
            {
                mUIFormDict.Remove(name);
            }
        }


        public void SetImageGray(Image obj, bool isGray)
        {
            // Swaps in a new material built from the gray shader only when the current one lacks
            // the property, creating a fresh Material each time that happens.
            if (obj.material.HasProperty("_UseGray") == false)
            {
                Material mat = new Material(Shader.Find("UI/Default_Gray"));
                obj.material = mat;
            }

            // 1 turns the gray effect on and 0 turns it off.
            obj.material.SetFloat("_UseGray", isGray ? 1f : 0f);
        }
    }
}
