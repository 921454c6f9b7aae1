/*
 * Binds the four buttons Button_Prop1 to Button_Prop4 of a battle UI form to the first four
 * entries of an item list, adding a FixedItem component to each button where one is missing. Each
 * slot reports a use back to UseItems. UseItems spends one from the saved stock and notifies the
 * caller's callback. It then refreshes every slot so that counts and states stay current.
 */
using System.Collections.Generic;

using UnityEngine.UI;
using Game.GameFramework.Extensions.UI;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    public class BattleFixedItemGroup
    {
        public delegate void OnUseFixedItem(DRItems items);
        private OnUseFixedItem onUseItems;
        private UGuiFormLogic mUIform;
        private GameController controller;
        private List<FixedItem> fixedItems = new List<FixedItem>();
        private List<DRItems> items = null;
        public BattleFixedItemGroup(UGuiFormLogic uiForm, BaseController controller, List<DRItems> items, OnUseFixedItem useFixedItem)
        {
            this.items = items;
            this.mUIform = uiForm;
            this.onUseItems = useFixedItem;


            FixedItem fixedItem_1 = uiForm.GetChildComponent<Button>("Button_Prop1").gameObject.GetOrAddComponent<FixedItem>();
            FixedItem fixedItem_2 = uiForm.GetChildComponent<Button>("Button_Prop2").gameObject.GetOrAddComponent<FixedItem>();
            FixedItem fixedItem_3 = uiForm.GetChildComponent<Button>("Button_Prop3").gameObject.GetOrAddComponent<FixedItem>();
            FixedItem fixedItem_4 = uiForm.GetChildComponent<Button>("Button_Prop4").gameObject.GetOrAddComponent<FixedItem>();

            // A list shorter than four leaves the remaining slots with a null item, which
            // FixedItem treats as locked; entries past the fourth are ignored.
            int itemCount = items.Count;
            fixedItem_1.InitItem(controller, (itemCount > 0 ? items[0] : null), UseItems);
            fixedItem_2.InitItem(controller, (itemCount > 1 ? items[1] : null), UseItems);
            fixedItem_3.InitItem(controller, (itemCount > 2 ? items[2] : null), UseItems);
            fixedItem_4.InitItem(controller, (itemCount > 3 ? items[3] : null), UseItems);

            fixedItems.Add(fixedItem_1);
            fixedItems.Add(fixedItem_2);
            fixedItems.Add(fixedItem_3);
            fixedItems.Add(fixedItem_4);
        }

        public void Refresh()
        {
            for (int i = 0; i < fixedItems.Count; i++)
            {
                fixedItems[i].RefreshItem();
            }
        }

        public void UseItems(DRItems item)
        {
            // For example, a stock of 3 becomes 2 and is saved. A stock of 0 gives -1, so nothing
            // is saved, the callback isn't called and no refresh happens.
            int num = Logic.Items.GetItemNum(item.Id) - 1;
            if (num > -1)
            {
                Logic.Items.SaveItemNum(item.Id, num);
            }
            else
            {
                return;
            }


            if (onUseItems != null)
            {
                onUseItems(item);
            }
            Refresh();
        }


    }
}
