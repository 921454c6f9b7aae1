/*
 * View for a piece cut off a shape: Init places it as a sibling of the source object with the same
 * layer and local transform and builds its mesh from the cut points, and AddAnimation spawns a
 * move effect at its spot that is handed this view.
 */
using UnityEngine;
using iSlash;
using BralaVik;

public class RemoveEntityView : MonoBehaviour
{

    public ShapeCompView ShapeComponent;

    public GameObject Shape;

    public void Init(ShapePoint[] points, GameObject parent ,Material[] shapeMaterial, MeshCreatorSettings meshSettings, MeshCreator mainMeshCreator)
    {
        // Copying the source's local values lines the piece up only because it is placed under the
        // same parent as the source.
        this.gameObject.layer = parent.layer;
        Transform pTransform = parent.transform;
        this.gameObject.transform.parent = pTransform.parent;
        this.gameObject.transform.localPosition = pTransform.localPosition;
        this.gameObject.transform.localScale = pTransform.localScale;
        this.gameObject.transform.localRotation = pTransform.localRotation;

        ShapeComponent = new ShapeCompView();

        ShapeComponent.Init(this.gameObject, Shape, points, shapeMaterial, meshSettings, null);
    }

    public void AddAnimation()
    {
        GameObject asset = null;
        // While the power blade item is active, the fire variant of the effect is used.
        if (Contexts.sharedInstance.game.isItemPowerBlade)
        {
            asset = (GameObject)BralaVik.GameBattleResource.BattleResource.GetAsset("P_MoveEffect_Fire");
        }
        else
        {
            asset = (GameObject)BralaVik.GameBattleResource.BattleResource.GetAsset("P_MoveEffect");
        }
        GameObject money = GameObject.Instantiate(asset);

        // Reparented first, so the local position is taken under the piece's own parent.
        money.transform.parent = this.gameObject.transform.parent;
        money.transform.localPosition = this.gameObject.transform.localPosition;

        // The effect prefab must carry a MoveToMoneny component, since it is used without a check.
        MoveToMoneny move_to_money = money.GetComponent<MoveToMoneny>();
        move_to_money.Init(this);

    }
}
