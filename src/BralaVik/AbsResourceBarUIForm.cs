/*
 * Base for resource-bar forms. OnOpen casts userData to a ResourceBarParam, finds the title text,
 * gold text and close button by child name, subscribes to the refresh event and runs ResetUI; a
 * null userData returns before any of that. Each refresh either swaps the whole parameter or
 * copies only its UserData, then reruns ResetUI. ResetUI shows the close button only when a
 * go-back action exists, then ends in the subclass's InitUI. OnClose drops the subscription.
 */
using Game.GameFramework.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik
{
	public abstract class AbsResourceBarUIForm : UGuiFormLogic
	{
		protected ResourceBarParam mResourceBarParam;

		protected Text mLanguageText;
		protected Text mGoldNumText;
		protected Button mGoBackButtoon;

		protected abstract void InitUI();

		protected void ResetUI()
		{
			var showGoBack = mResourceBarParam.GobackAction != null ? true : false;
			mGoBackButtoon.gameObject.SetActive(showGoBack);
			// A fresh click event discards the listener added by an earlier reset, so repeated
			// refreshes never stack OnCloseButtonClick calls.
			mGoBackButtoon.onClick = new Button.ButtonClickedEvent();
			if (mGoBackButtoon != null && showGoBack)
			{
				mGoBackButtoon.onClick.AddListener(OnCloseButtonClick);
			}

			InitUI();
		}
		
		protected internal override void OnOpen(object userData)
		{
			base.OnOpen(userData);
			if (userData == null)
			{
				return;
			}

			mResourceBarParam = (ResourceBarParam)userData;

			mLanguageText = GetChildComponent<Text>("Text");
			mGoldNumText = GetChildComponent<Text>("Text_GoldNum");
			mGoBackButtoon = GetChildComponent<Button>("Button_Close");

			GameEntry.Event.Subscribe(ResourceBarRefreshEventArgs.EventId, RefreshUI);
			ResetUI();
		}

		private void RefreshUI(object sender, GameFramework.Event.GameEventArgs e)
		{
			var arg = (ResourceBarRefreshEventArgs)e;
			var resourceBarParam = arg.userData;
			if (resourceBarParam.IsReplace)
			{
				mResourceBarParam = resourceBarParam;
			}
			else
			{
				mResourceBarParam.UserData = resourceBarParam.UserData;
			}

			ResetUI();
		}

		protected internal override void OnClose(object userData)
		{
			base.OnClose(userData);
			GameEntry.Event.Unsubscribe(ResourceBarRefreshEventArgs.EventId, RefreshUI);
		}
		
		private void OnCloseButtonClick()
		{
			if (mResourceBarParam != null && mResourceBarParam.GobackAction != null)
			{
				mResourceBarParam.GobackAction();
			}
		}
	}
}
