/*
 * Effect view that also shows the linked entity's coin amount, e.g. 25 as "+25".
 */
using UnityEngine;

public class EffectCoinView : EffectView {
    public TextMesh CoinTextMesh;

    public override void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        base.Link (entity,context);
        RenderEntity renderEntity = (RenderEntity)entity;
        CoinTextMesh.text = string.Format ("+{0}",renderEntity.itemCoin.number);
    }
}
