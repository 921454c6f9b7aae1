/*
 * Shows the main sliceable shape of a GameEntity and reacts when it is cut. Link places the
 * GameObject at the entity position, builds the mesh from a copy of the entity's origin vertices
 * and subscribes to destroyed, teardown and cut events. On each cut, the mesh is trimmed to the
 * remaining outline. A launch force and offset for the removed part are then worked out from the
 * cut line, and a separate removed-shape object is spawned and animated. Destroyed and teardown
 * both remove the three listeners before the GameObject is unlinked and destroyed.
 */
using Entitas;
using UnityEngine;
using Entitas.Unity;
using iSlash;
using BralaVik;
using DG.Tweening;

public class GameEntityView : MonoBehaviour, IView, ICutInfoListener, IGameDestroyedListener,
IGameTeardownListener {

    public ShapeCompView ShapeComponent;
    public GameObject Shape;
    // 슬라이스에 대한 파워와 최대 제한값
    // 실제 삭제되며 생성될 slice 도형의 경로를 생성하는데 이용되는 값들
    const float sliceTimeOutDuration = 1f;
    /// <summary>
    /// Recomputed on every cut in OnCutInfo, so any value set beforehand is overwritten.
    /// </summary>
    public float slicePower;
    /// <summary>
    /// Per-axis bounds for the removed piece's launch force. RemovedShapeForce blends between them
    /// by the sine or cosine of the cut angle, and z is drawn at random between the two z values.
    /// </summary>
    public Vector3 sliceForceMax = new Vector3(250, 350, -100.0f);
    public Vector3 sliceForceMin = new Vector3(0, 100, -25);

    /// <summary>
    /// Clamp range applied to the blended x force before it is scaled by power.
    /// </summary>
    public float sliceForceRangeXmax = 150;
    public float sliceForceRangeXmin = -150;
    
    /// <summary>
    /// Divisor that turns the cut delta into a 0 to 1 fraction in OnCutInfo.
    /// </summary>
    public float slicePowerUnitSpeed = 100;
    /// <summary>
    /// Torque bounds, blended by cut angle and scaled by power in the same way as the force bounds.
    /// </summary>
    public Vector3 sliceTorqueMax = new Vector3(50, 75, 75);
    public Vector3 sliceTorqueMin = new Vector3(0, 0, 0);
    /// <summary>
    /// Floor of slicePower, so the result always lies between this value and 1.
    /// </summary>
    public float minSlicePower = 0.2f;


    public virtual void Link(IEntity entity, IContext context)
    {
        gameObject.Link(entity, context);
        GameEntity gameEntity = ((GameEntity)entity);
        Vector2 pos = gameEntity.position.Position;
        // Only x and y come from the entity; z is set to 0.
        transform.position = new Vector3(pos.x, pos.y);
        ShapeComponent = new ShapeCompView();
        // Cloned so the view's shape gets its own array rather than sharing the entity's origin
        // vertex array.
        ShapePoint[] origins = (ShapePoint[])gameEntity.mainShape.OriginVetices.Clone();
        InitShape(origins, gameEntity.settings);
        gameEntity.AddGameDestroyedListener(this);
        gameEntity.AddGameTeardownListener(this);
        gameEntity.AddCutInfoListener(this);
        // The UI receives the full area as both current and total, so a new shape starts at 100
        // percent.
        float totalArea = SlashMath.PolyArea(origins);
        GameEntry.Event.Fire(this, new GameInfoToUIEvent(totalArea, totalArea));
    }

    void InitShape(ShapePoint[] pointArray, SettingsComponent settings)
    {
        // Slots 0 and 2 each get their own instance of M_Shape, so per-object material changes do
        // not reach the shared asset or each other. Slot 1 uses the M_ShapeInside asset as it is.
        Material[] materials = new Material[3];
        Material mat = (Material)GameBattleResource.BattleResource.GetAsset("M_Shape");
        Material mat2 = (Material)GameBattleResource.BattleResource.GetAsset("M_ShapeInside");
        materials[0] = Instantiate(mat);
        materials[1] = mat2;
        materials[2] = Instantiate(mat);
        MeshCreatorSettings meshSettings = new MeshCreatorSettings(settings.UpperHeight, settings.UpperInset
            ,settings.BevelHeight, settings.BevelInset, settings.BaseHeight, settings.CornerBevel);

        ShapeComponent.Init(this.gameObject, Shape, pointArray, materials, meshSettings,null);
		ShapeComponent.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public virtual void OnDestroyed(GameEntity entity, DestroyType type)
    { 
        // All three listeners are removed before destruction, so the entity no longer holds this
        // view as a listener.
        entity.RemoveGameDestroyedListener(this,true);
        entity.RemoveCutInfoListener(this,true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }

    // -------- Destroyed -------- //

    protected void Destroyed()
    {
        // Unlink runs before Destroy, so the entity link is released while the GameObject still
        // exists.
        gameObject.Unlink();
        Destroy(gameObject);
    }

    public void OnTeardown(GameEntity entity)
    {
        entity.RemoveGameDestroyedListener(this,true);
        entity.RemoveCutInfoListener(this,true);
        entity.RemoveGameTeardownListener(this,true);
        Destroyed();
    }

    public void OnCutInfo(GameEntity entity, ShapePoint[] shapePoints1, ShapePoint[] shapePoints2, Vector2 point1, Vector2 point2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
    {
        // shapePoints1 is the outline that stays; shapePoints2 is the piece that gets removed and
        // spawned separately.
        CutMainShape(shapePoints1, shapePoints2, point1, point2, usingFirstShape, firstShapeIsToTheRightOfCut);
        float delta = 1f;
        // delta is fixed at 1, so with the defaults slicePower is 0.2 + Clamp(1 / 100, 0, 1) * 0.8
        // = 0.208.
        slicePower = minSlicePower + Mathf.Clamp(delta / slicePowerUnitSpeed, 0, 1) * (1 - minSlicePower);
        Vector3 force, torque, positionOffset;
        // Works out force, torque and a z offset from the cut line and the removed piece's center;
        // the offset moves the spawned piece.
        RemovedShapeForce(point1, point2, slicePower, shapePoints2, out force, out torque, out positionOffset);
        CreateRemoveShape(shapePoints2, positionOffset);
        Services.Singleton.SoundService.PlaySound("Effect_Battle_SliceSucess");
    }

    void CutMainShape(ShapePoint[] remaingShapePoints, ShapePoint[] removedShapePoints, Vector2 p1, Vector2 p2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut,MeshCreator mainMeshCreator = null)
    {
        //cut       
        int length = remaingShapePoints.Length;
        // Vertices become Vector3 with z set to 0. Each vertex's cut flag is copied into a
        // parallel array at the same index for MeshCreator.Cut.
        Vector3[] points = new Vector3[length];
        int[] cuts = new int[length];
        //construct new mesh
        for (int i = 0; i < length; i++)
        {
            points[i] = new Vector3(remaingShapePoints[i].x, remaingShapePoints[i].y, 0);
            cuts[i] = remaingShapePoints[i].cut;
        }

        // ShapePoints now refers to the caller's array itself, not a copy.
        ShapeComponent.ShapePoints = remaingShapePoints;        
        ShapeComponent.MeshCreator.Cut(points, removedShapePoints, cuts, p1, p2, usingFirstShape, firstShapeIsToTheRightOfCut);
    }

    GameObject CreateRemoveShape(ShapePoint[] createPoints, Vector3 offset)
    {
      GameObject removeShapePrefab  = (GameObject)GameBattleResource.BattleResource.GetAsset("P_RemoveShape");
        GameObject Shape_Removed = GameObject.Instantiate(removeShapePrefab);
        Shape_Removed.name = "Shape_Removed_";
        RemoveEntityView removeEntityView = Shape_Removed.GetComponent<RemoveEntityView>();
        // The removed piece is initialized with this shape's materials, mesh settings and
        // MeshCreator.
        removeEntityView.Init(createPoints, this.gameObject,  ShapeComponent.ShapeMaterials, ShapeComponent.MeshCreator.settings, ShapeComponent.MeshCreator);
        // Applies the z offset from RemovedShapeForce, which is -0.5 in every branch except the
        // first.
        removeEntityView.transform.Translate(offset);
        removeEntityView.AddAnimation();
        return Shape_Removed;
    }

    void RemovedShapeForce(Vector2 point1, Vector2 point2, float power, ShapePoint[] shapePoints, out Vector3 force, out Vector3 torque, out Vector3 positionOffset)
    {
        positionOffset = Vector3.zero;
        Vector3 sub;
        // Unit direction of the cut from point1 to point2. Only its x sign is used, to flip
        // torque.y at the end.
        sub = new Vector3(point2.x - point1.x, point2.y - point1.y, 0);
        sub.Normalize();
        float length_vector2 = Vector2.Distance(point1, point2);
        float base_vector2 = Mathf.Abs(point1.x - point2.x);
        // Acos(|dx| / length) is the cut line's angle from the horizontal, so this helper is its
        // angle from the vertical.
        float force_angle_alpha_helper = Mathf.PI / 2 - Mathf.Acos(base_vector2 / length_vector2);
        float force_angle_alpha;
        // A descending line (dx and dy of opposite sign) keeps the helper; otherwise alpha becomes
        // π minus it. For example, (0,0) to (1,1) gives helper π/4 with equal signs, so alpha is
        // 135°, while (0,0) to (1,-1) gives 45°. Mathf.Sign returns 1 for 0, so a horizontal cut
        // gives 90°.
        if (Mathf.Sign(point2.x - point1.x) != Mathf.Sign(point2.y - point1.y))
            force_angle_alpha = force_angle_alpha_helper;
        else
            force_angle_alpha = Mathf.PI - force_angle_alpha_helper;
        // Stays 1 for a vertical cut, where no slope can be computed, so that case always takes
        // the first branch.
        float line_side = 1;
        //точка на линии разреза если x1 = x2
        if (point1.x != point2.x)
        {
            //определяем принадлежность ригидбади к типу выреза по уравнению линии разреза, по сути если не проходит по y прибавляем угол альфа
            //канонический вид ур-я линии разреза
            float lineAngleCoefficient = (point2.y - point1.y) / (point2.x - point1.x);
            // Slope-intercept form y = kx + b of the cut line.
            float freeMember = point2.y - lineAngleCoefficient * point2.x;
            //проверка принадлежности текущего фрагмента к типу резки вертикально/горизонтально
            Vector2 removedShapeCenter = SlashMath.GetShapeCenter(shapePoints);
            float restlinedot = lineAngleCoefficient * removedShapeCenter.x + freeMember;
            // 1 when the removed piece's center lies on or above the line, -1 when it lies below.
            line_side = (removedShapeCenter.y >= restlinedot) ? 1 : -1;
        }
        // Per-axis multipliers for the torque, adjusted by the branches below.
        Vector3 forceCoef = Vector3.one;
        float RemovedShapeDegree = (force_angle_alpha) * Mathf.Rad2Deg;
        force = new Vector3();
        // Pieces on or above the line: x follows cos(alpha) and y follows sin(alpha). At 135° with
        // power 0.208, x = Clamp(-176.8, -150, 150) * 0.208 ≈ -31.2 and y = 100 + 0.707 * 250 *
        // 0.208 ≈ 136.8; power scales only the blended part of y.
        if (line_side > 0)
        {
            //cut on top
            force.x = Mathf.Clamp(line_side * (sliceForceMin.x + (Mathf.Cos(force_angle_alpha) * (sliceForceMax.x - sliceForceMin.x))), sliceForceRangeXmin, sliceForceRangeXmax) * power;
            force.y = sliceForceMin.y + (Mathf.Sin(force_angle_alpha) * (sliceForceMax.y - sliceForceMin.y)) * power;
            force.z = UnityEngine.Random.Range(sliceForceMin.z, sliceForceMax.z);
            forceCoef.y = 0;
        }
        else if (RemovedShapeDegree < 30 || RemovedShapeDegree > 150)
        {
            //cut on left
            force.x = Mathf.Clamp(line_side * (sliceForceMin.x + (Mathf.Cos(force_angle_alpha) * (sliceForceMax.x - sliceForceMin.x))), sliceForceRangeXmin, sliceForceRangeXmax) * power;
            force.y = sliceForceMin.y + (Mathf.Sin(force_angle_alpha) * (sliceForceMax.y - sliceForceMin.y)) * power;
            force.z = UnityEngine.Random.Range(sliceForceMin.z, sliceForceMax.z) * 0.75f;
            forceCoef.y = 0;
            positionOffset.z = -0.5f;
        }
        else if (RemovedShapeDegree < 80 || RemovedShapeDegree > 100)
        {
            //cut on bottom
            float bottomForceAngle = RemovedShapeDegree >= 90 ? (RemovedShapeDegree - 90) * Mathf.Deg2Rad : (RemovedShapeDegree + 90) * Mathf.Deg2Rad;
            force.x = Mathf.Clamp((sliceForceMin.x + (Mathf.Cos(bottomForceAngle) * (sliceForceMax.x - sliceForceMin.x))), sliceForceRangeXmin, sliceForceRangeXmax) * power * 1.5f;
            force.y = sliceForceMin.y + (Mathf.Sin(bottomForceAngle) * sliceForceMax.y) * power;
            force.z = UnityEngine.Random.Range(sliceForceMin.z, sliceForceMax.z) * 0.75f;
            forceCoef.y = 0;
            forceCoef.z = 0;
            positionOffset.z = -0.5f;
        }
        else
        {
            //equal cut
            force.y = (sliceForceMin.y + (Mathf.Sin(force_angle_alpha) * sliceForceMax.y) * power) * 0.5f;
            force.z = UnityEngine.Random.Range(sliceForceMin.z, sliceForceMax.z) * 0.75f;
            if (point1.x > point2.x) force.x = -force.x;
            forceCoef.x = UnityEngine.Random.Range(0f, 2f) >= 1 ? 0.5f : -0.5f;
            forceCoef.y = 2;
            forceCoef.z = 0;
            positionOffset.z = -0.5f;
        }

        //torque
        torque = new Vector3();
        // forceCoef.y is 0 in every branch but the last, so torque.y is nonzero only there;
        // forceCoef.z keeps torque.z only in the first two branches.
        torque.x = -(sliceTorqueMin.x + sliceTorqueMax.x * power) * forceCoef.x;
        torque.y = (sliceTorqueMin.y + (Mathf.Cos(force_angle_alpha) * (sliceTorqueMax.y - sliceTorqueMin.y)) * power) * forceCoef.y;
        torque.z = (sliceTorqueMin.z + (Mathf.Sin(force_angle_alpha) * (sliceTorqueMax.z - sliceTorqueMin.z)) * power) * forceCoef.z;

        // Signs follow the cut direction: x flips for upward cuts (point1 below point2), and y
        // flips for cuts running toward positive x.
        if (point1.y < point2.y) torque.x = -torque.x;
        if (sub.x > 0) torque.y = -torque.y;

    }
}
