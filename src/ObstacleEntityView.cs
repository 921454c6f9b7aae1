/*
 * Renders an obstacle entity as an iron mesh and keeps its transform and world-space outline in
 * step with the entity's rotation. Link subscribes six listeners, picks the material by the
 * obstacle's Bind flag and builds the shape from a copy of the origin vertices. Position, angle
 * and rotation are cached, and UpdateShapePointsByPositionAndAngle rebuilds ShapePoints and the
 * transform only when they change. Cuts replace the outline and cut the mesh, and effect-status
 * events show or hide an outline line.
 */
using Entitas;
using Entitas.Unity;
using BralaVik;
using System;
using UnityEngine;

public class ObstacleEntityView : MonoBehaviour, IView, IGameDestroyedListener, IGameTeardownListener, IGamePositionListener,
    IRotateListener, IGameEffectStatusListener, ICutInfoListener{

    public GameObject AchorObject;
    public GameObject Shape;
    public ShapeCompView ShapeComponent;
    public AssyCompView AssyComponent;
    /// <summary>
    /// Current angle in degrees about z. It starts at 0 and changes only through
    /// UpdateShapePointsByPositionAndAngle.
    /// </summary>
    float _angle;
    /// <summary>
    /// Cached position compared against incoming positions; z is ignored in that check.
    /// </summary>
    Vector3 _position;
    /// <summary>
    /// Outline line, created on the first effect-status event.
    /// </summary>
    AnimationLine _line;
    Quaternion _rotation = Quaternion.identity;
    /// <summary>
    /// False only when the entity has obstacle info with Bind false, which selects M_OutIron
    /// instead of M_Iron.
    /// </summary>
    private bool _isBind = true;
    public void Link(IEntity entity, IContext context){
        gameObject.Link(entity, context);
        GameEntity gameEntity = ((GameEntity)entity);
        gameEntity.AddGamePositionListener(this);
        gameEntity.AddGameDestroyedListener(this);
        gameEntity.AddRotateListener(this);
        gameEntity.AddGameTeardownListener(this);
        gameEntity.AddGameEffectStatusListener(this);
        gameEntity.AddCutInfoListener(this);
        MeshCreatorSettings meshSettings = new MeshCreatorSettings(gameEntity.settings.UpperHeight, gameEntity.settings.UpperInset
          , gameEntity.settings.BevelHeight, gameEntity.settings.BevelInset, gameEntity.settings.BaseHeight, gameEntity.settings.CornerBevel);
        if (gameEntity.hasObstacleInfo && gameEntity.obstacleInfo.Info.Bind == false)
        {
            _isBind = false;
        }
        // Cloned so the view holds a separate array from the entity's origin vertices.
        Init((iSlash.ShapePoint[])gameEntity.mainShape.OriginVetices.Clone(), gameEntity.position.Position, gameEntity.rotate.Value,meshSettings);

    }

    void Init(iSlash.ShapePoint[] points, Vector2 position, float angle,MeshCreatorSettings settings){
        Material[] materials = null;
        Material mat;
        if (_isBind)
        {
            mat = (Material)GameBattleResource.BattleResource.GetAsset("M_Iron");
        }else{
            mat = (Material)GameBattleResource.BattleResource.GetAsset("M_OutIron");
        }
        materials = new Material[] { mat, mat, mat };
        InitShape(points, materials, settings);
        // The transform, _position and _rotation are set directly here, but _angle stays 0.
        Quaternion rotateQua = Quaternion.AngleAxis(angle, Vector3.forward);
        base.transform.localPosition = new Vector3(position.x, position.y, ZCollection.ObstcaleZ);
        base.transform.localRotation = rotateQua;
        _position = base.transform.localPosition;
        _rotation = rotateQua;
        // Points are first built with angle 0. The next call sees the same x and y, so it updates
        // again only if the angle is not 0: 45 rebuilds points and transform, while 0 leaves them
        // as computed here.
        UpdateShapPoint();
        UpdateShapePointsByPositionAndAngle(position, angle);
    }

    public void Init(Vector3[] points, Vector2 position, float angle,MeshCreatorSettings settings,GameObject parent)
    {
        // Builds a shape from raw vertices; each becomes a Normal point whose index is its
        // position in the array.
        int length = points.Length;
        iSlash.ShapePoint[] pointdatar = new iSlash.ShapePoint[length];
        for (int i = 0; i < length; i++)
        {
            pointdatar[i] = new iSlash.ShapePoint(points[i].x, points[i].y, iSlash.ShapePointType.Normal, i, 0);
        }
        Material[] materials = null;
        Material mat = (Material)GameBattleResource.BattleResource.GetAsset("M_Iron");
        Material mat2 = (Material)GameBattleResource.BattleResource.GetAsset("M_Iron");
        Material mat3 = (Material)GameBattleResource.BattleResource.GetAsset("M_Iron");
        materials = new Material[] { mat, mat2, mat3 };
        InitShape(pointdatar, materials, settings);
        // Reparents to the parent's own parent, making this object a sibling of parent.
        gameObject.transform.parent = parent.transform.parent;
        // Applies unless position and angle equal the cached values. Afterwards the cached
        // position is set back to zero, so the next call with a nonzero x or y updates again.
        UpdateShapePointsByPositionAndAngle(position, angle);
        _position = Vector3.zero;
    }

		public void InitShape(iSlash.ShapePoint[] points, Material[] materials, MeshCreatorSettings meshSettings, MeshCreator mainMeshCreator = null)
    {
        // Replaces both components; AssyCompView is built on the new shape's MeshFilter, so it
        // must come after ShapeComponent.Init.
        ShapeComponent = new ShapeCompView();        
        ShapeComponent.Init(gameObject, Shape, points, materials, meshSettings, null);
        AssyComponent = new AssyCompView();
        AssyComponent.Init(ShapeComponent.MeshFilter);
    }

    void UpdateShapPoint()
    {
        // World outline is each origin point rotated by _angle and then moved by _position's x and
        // y. ShapePoints must be at least as long as OriginPoints.
        for (int i = 0; i < ShapeComponent.OriginPoints.Length; i++)
        {
            ShapeComponent.ShapePoints[i] = iSlash.ShapePoint.Rotate(ShapeComponent.OriginPoints[i], _angle) + (Vector2)_position;
        }
    }

    public void UpdateShapePointsByPositionAndAngle(Vector3 position, float angle){
        // Exact float comparison: any change in x, y or angle triggers a rebuild, and identical
        // values skip it.
        if (_position.x != position.x || _position.y != position.y || _angle != angle)
        {
            _position = position;
            _angle = angle;
            // _rotation is rebuilt from _angle before UpdateTransform reads it.
            _rotation = Quaternion.Euler(0, 0, _angle);
            UpdateShapPoint();
            UpdateTransform();
        }
    }

    void UpdateTransform()
    {
        gameObject.transform.localPosition = new Vector3(_position.x, _position.y,ZCollection.ObstcaleZ);
        gameObject.transform.localRotation = _rotation;
        if(AchorObject != null){
            // The anchor is turned the opposite way by the same angle.
            AchorObject.transform.localRotation = Quaternion.Euler(0, 0, -_angle);
        }

    }

    protected void Destroyed()
    {
        // Does not unlink; unRegister does that and runs before this in both callers.
        Destroy(gameObject);
    }

    // -------- IGameDestroyedListener -------- //
    public void OnDestroyed(GameEntity entity, DestroyType type){
        unRegister(entity);
        Destroyed();
    }

    public void OnTeardown(GameEntity entity){
        unRegister(entity);
        Destroyed();
    }

    void unRegister(GameEntity entity)
    {
        // Mirrors the six listeners added in Link.
        entity.RemoveGamePositionListener(this, true);
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveRotateListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        entity.RemoveGameEffectStatusListener(this, true);
        entity.RemoveCutInfoListener(this, true);
        gameObject.Unlink();
    }


    // -------- IGamePositionListener -------- //

    public void OnPosition(GameEntity entity, Vector2 Position)
    {
    }

    public void OnRotate(GameEntity entity, float Value)
    {
        // Uses the entity's current position together with the new angle.
        UpdateShapePointsByPositionAndAngle(entity.position.Position, Value);
    }

    public void OnEffectStatus(GameEntity entity, bool Status)
    {
        // The line is created once and reused. Widths are 0.2, or 0.18 for entities whose path
        // type is not Line.
        if (_line == null)
        {
            float scale = 1;
            if (entity.hasPathInfo && entity.pathInfo.Type != MovePathType.Line)
            {
                scale = 0.9f;
            }
            Material purpleMat = (Material)GameBattleResource.BattleResource.GetAsset("M_RedLine");
            Material WhiteMat = (Material)GameBattleResource.BattleResource.GetAsset("M_WhiteLine");
            _line = new AnimationLine(WhiteMat, 0.2f * scale, purpleMat, 0.2f * scale, gameObject, true);
        }
        if (Status)
        {
            // Shown with OriginPoints, the local outline, not the world-space ShapePoints.
            _line.Show(ShapeComponent.OriginPoints);
        }
        else
        {
            _line.Hide();
        }
    }

    public void OnCutInfo(GameEntity entity, iSlash.ShapePoint[] shapePoints1, iSlash.ShapePoint[] shapePoints2, Vector2 point1, Vector2 point2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
    {
        ShapeComponent.ShapePoints = new iSlash.ShapePoint[shapePoints1.Length];
        CutMainShape(shapePoints1, shapePoints2, point1, point2, usingFirstShape, firstShapeIsToTheRightOfCut);
    }

    void CutMainShape(iSlash.ShapePoint[] remaingShapePoints, iSlash.ShapePoint[] removedShapePoints, Vector2 p1, Vector2 p2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut, MeshCreator mainMeshCreator = null)
    {
        int length = remaingShapePoints.Length;
        Vector3[] points = new Vector3[length];
        int[] cuts = new int[length];
        for (int i = 0; i < length; i++)
        {
            points[i] = new Vector3(remaingShapePoints[i].x, remaingShapePoints[i].y, 0);
            cuts[i] = remaingShapePoints[i].cut;
        }

        // OriginPoints and ShapePoints get separate copies of the remaining outline.
        // UpdateShapPoint then moves ShapePoints into world space with the current angle and
        // position, while the mesh is cut with the untransformed points.
        ShapeComponent.OriginPoints = (iSlash.ShapePoint[])remaingShapePoints.Clone();
        ShapeComponent.ShapePoints = (iSlash.ShapePoint[])remaingShapePoints.Clone();
        UpdateShapPoint();
        ShapeComponent.MeshCreator.Cut(points, removedShapePoints, cuts, p1, p2, usingFirstShape, firstShapeIsToTheRightOfCut);
    }
}
