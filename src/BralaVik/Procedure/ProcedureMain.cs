/*
 * Final procedure after preloading: on enter it listens for successful UI form opens and asks
 * GameUIManager to open the start UI, then passes every such success event on to
 * GameUIManager.openUISuccess. The subscription is dropped again on leave.
 */
using GameFramework.Event;
using UnityGameFramework.Runtime;
using ProcedureOwner = GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager>;

namespace BralaVik
{
    /// <summary>
    /// 主流程：打开开始界面，之后的界面切换都由界面自己完成。
    /// </summary>
    public class ProcedureMain : GameFramework.Procedure.ProcedureBase
    {
        protected internal override void OnEnter(ProcedureOwner procedureOwner)
        {
            base.OnEnter(procedureOwner);

            // Subscribed before the open request, so the start UI's own success event also reaches
            // the handler.
            GameEntry.Event.Subscribe(OpenUIFormSuccessEventArgs.EventId, OnOpenUIFormSuccess);
            GameUIManager.Instance.OpenUIForm(UINameConst.StartUI, null);
        }

        protected internal override void OnLeave(ProcedureOwner procedureOwner, bool isShutdown)
        {
            // The event component may be gone already when the framework shuts down.
            if (GameEntry.Event != null)
            {
                GameEntry.Event.Unsubscribe(OpenUIFormSuccessEventArgs.EventId, OnOpenUIFormSuccess);
            }

            base.OnLeave(procedureOwner, isShutdown);
        }

        private void OnOpenUIFormSuccess(object sender, GameEventArgs e)
        {
            GameUIManager.Instance.openUISuccess(e);
        }
    }
}
