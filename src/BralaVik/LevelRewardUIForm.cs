/*
 * Reward popup for an unlocked phase. OnOpen credits the reward at once, as gold for id 0 or as an
 * item count otherwise, and loads its icon from the "Main" atlas. The first button click shows the
 * amount and plays the animations. A coroutine then swaps the box for the icon. For gold it spawns
 * the flying-coin prefab and fires a resource bar refresh before closing; for an item it closes
 * after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.Resource;
using Game.GameFramework.Extensions.UI;
using GameFramework.Resource;
using System.Collections;

namespace BralaVik
{
	public class LevelRewardUIForm : UGuiFormLogic
	{
		[SerializeField] private GameObject mBoxObj;
		[SerializeField] private Image mIconImage;
		[SerializeField] private Text mNumText;
		[SerializeField] private GameObject mStarObj;
		[SerializeField] private float delayTime = 0.2f;
		[SerializeField] private float speed = 1f;
		[SerializeField] private float duration = 1.5f;
		[SerializeField] private GameObject target;
		[SerializeField] private Animation buttonAnim;
		[SerializeField] private Animation boxAnim;
		[SerializeField] private Animation text1Anim;
		[SerializeField] private Animation text2Anim;
		/// <summary>
		/// Sprite name read by the atlas callback, so OnOpen sets it before starting the load.
		/// </summary>
		private string iconName;

		private bool isGold;
		/// <summary>
		/// Blocks repeat clicks from the first click until OnClose clears it.
		/// </summary>
		private bool isOpen;
		private int num;

		protected internal override void OnInit(object userData)
		{
			base.OnInit(userData);
			var rewardButton = GetChildComponent<Button>("Button_OpenReward");
			rewardButton.onClick.AddListener(OnOpenRewardBtnClick);
		}

		protected internal override void OnOpen(object userData)
		{
			base.OnOpen(userData);
			var phaseUnlock = (DRPhaseUnlock)userData;
			// Reward holds the id at index 0 and the amount at index 1. For example, {0, 50} adds
			// 50 to gold and uses the gold icon, while any other id looks up a DRItems row and
			// adds to that item's stored count.
			var id = phaseUnlock.Reward[0];
			num = phaseUnlock.Reward[1];
			isGold = (id == 0);
			if (id == 0)
			{
				iconName = "C_IconGold";
				var gold = Logic.Common.Gold + num;
				Logic.Common.UpdateGold(gold);
			}
			else
			{
				var itemData = GameEntry.DataTable.GetDataTable<DRItems>().GetDataRow(id);
				var count = Logic.Items.GetItemNum(itemData.Id) + num;
				Logic.Items.SaveItemNum(itemData.Id, count);
				iconName = itemData.IconInBuy;
			}

			GameEntry.Resource.LoadAsset(
				Utility.Asset.GetAtlasAsset("Main"),
				new LoadAssetCallbacks(loadAssetSuccess));
			mNumText.text = string.Empty;
		}

		private void loadAssetSuccess(string assetName, object asset, float duration, object userData)
		{
			var starSheet = (SpriteSheetPack)asset;
			mIconImage.sprite = starSheet.GetSpriteByName(iconName);
		}

		private void OnOpenRewardBtnClick()
		{
			if (isOpen)
			{
				return;
			}

			isOpen = true;
			if (isGold)
			{
				GameSoundManager.Instance.PlayUISound("Effect_UI_GetCoin", false);
			}

			mNumText.text = string.Format("X{0}", num);
			text1Anim.Play();
			text2Anim.Play();
			buttonAnim.Play();

			StartCoroutine(WaitTextAnimation());
		}

		private IEnumerator WaitTextAnimation()
		{
			// Polls once per frame until the first text animation stops; the second text and
			// button animations are not awaited.
			while (text1Anim.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}

			mBoxObj.SetActive(false);
			mIconImage.gameObject.SetActive(true);
			mNumText.gameObject.SetActive(true);

			if (isGold)
			{
				GameEntry.Resource.LoadAsset(
					Utility.Asset.GetUIItemsAsset("RewardMoney"),
					new LoadAssetCallbacks(LoadAssetSuccess));
			}
			else
			{
				StartCoroutine(PlayAnimationComplete());
			}
		}

		private void LoadAssetSuccess(string assetName, object asset, float duration, object userData)
		{
			var moneyObj = (GameObject) Object.Instantiate((Object) asset, transform);
            moneyObj.GetComponent<LevelRewardMoney>().Init(target, delayTime, speed);
            moneyObj.GetComponent<ParticleSystem>().Play();
			StartCoroutine(MoveMoneyComplete());
		}

		private IEnumerator MoveMoneyComplete()
		{
			// With the default duration of 1.5, the refresh fires after 1 second and the form
			// closes 0.5 seconds later, so the coin sequence spans duration.
			yield return new WaitForSeconds(duration - 0.5f);
			// This constructor passes isReplace false, so the bar keeps its go-back action and
			// title and only takes the new gold value as UserData.
			GameEntry.Event.Fire(this, new ResourceBarRefreshEventArgs(new ResourceBarParam(Logic.Common.Gold, false)));
			yield return new WaitForSeconds(0.5f);
			CloseSelf();
		}

		private IEnumerator PlayAnimationComplete()
		{
			yield return new WaitForSeconds(1.5f);
			CloseSelf();
		}

		private void CloseSelf()
		{
			// Restores the closed-box state for the next opening.
			mBoxObj.SetActive(true);
			mIconImage.gameObject.SetActive(false);
			mNumText.gameObject.SetActive(false);
			GameUIManager.Instance.CloseUI(this);
		}

		protected internal override void OnClose(object userData)
		{
			base.OnClose(userData);
            isOpen = false;
            // Puts both texts and the box back to full opacity and the button to 0.9, whatever
            // alpha the animations left them at.
            var color = text1Anim.GetComponent<Text>().color;
            color.a = 1;
            text1Anim.GetComponent<Text>().color = color;
            color = text2Anim.GetComponent<Text>().color;
            color.a = 1;
            text2Anim.GetComponent<Text>().color = color;
            color = buttonAnim.GetComponent<Image>().color;
            color.a = 0.9f;
            buttonAnim.GetComponent<Image>().color = color;
            color = boxAnim.GetComponent<Image>().color;
            color.a = 1;
            boxAnim.GetComponent<Image>().color = color;
        }
	}
}
