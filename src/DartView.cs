/*
 * Shows a game entity as a blade that can be cut. Link registers the object for six entity events,
 * places it, adds a Slicer2D and a CircleCollider2D, and records the renderer's starting colour.
 * After that, events move the blade, slice it along a cut line, play named particle systems or
 * tint it for a moment. Destroy or teardown removes all the listeners and destroys the GameObject.
 * A bomb destruction also spawns a split effect and explodes the blade into pieces first. Update
 * draws the entity's path as yellow debug lines.
 */
using UnityEngine;
using DG.Tweening;
using iSlash;
using BralaVik;

/// <summary>
/// 刀刃
/// </summary>
public class DartView : MonoBehaviour, IView,IGamePositionListener,IGameDestroyedListener,IGameTeardownListener, ICutInfoListener,IDartEffectListener,IGameColorListener
{
    /// <summary>
    /// Null until Link creates it, and OnDestroyed uses it without a check, so Link must run before
    /// any destroy event.
    /// </summary>
    private SliceCompView _sliceCompComponent = null;

    /// <summary>
    /// Read from the SpriteRenderer, or from the MeshRenderer material when there is no sprite, at
    /// link time; OnColor fades back to it after each tint.
    /// </summary>
    private Color _oldColor;
    
    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        // The link lets Update read the entity back each frame through GetEntityLink.
        gameObject.Link(entity, context);
        GameEntity gameEntity = (GameEntity)entity;
        gameEntity.AddGamePositionListener(this);
        gameEntity.AddGameDestroyedListener(this);
        gameEntity.AddGameTeardownListener(this);
        gameEntity.AddDartEffectListener(this);
        _sliceCompComponent = new SliceCompView();

        gameEntity.AddGameColorListener(this);
        
        gameEntity.AddCutInfoListener(this);

        transform.position = gameEntity.position.Position;

        // SliceCompView looks up this Slicer2D; without it both Slice overloads return without
        // doing anything.
        gameObject.AddComponent<Slicer2D>();
        gameObject.AddComponent<CircleCollider2D>();

        // The SpriteRenderer is checked first and the MeshRenderer only when no sprite exists, the
        // same order OnColor uses.
        SpriteRenderer aSpriteRenderer = GetComponent<SpriteRenderer>();
        if (aSpriteRenderer != null)
        {
             _oldColor = aSpriteRenderer.color;
            
        }
        else
        {
            MeshRenderer aMeshRender = GetComponent<MeshRenderer>();
            if (aMeshRender != null)
            {
                _oldColor = aMeshRender.material.color;
            }
        }
    }

    public virtual void OnPosition(GameEntity entity, Vector2 value)
    {
        // z is pinned to -1 whatever depth the entity carries.
        transform.position = new Vector3(value.x, value.y,-1);
    }
    
    protected void Destroyed()
    {
        Destroy(this.gameObject);
    }
    
    void Update()
    {
        GameEntity entity = (GameEntity)gameObject.GetEntityLink().entity;
        // Only entities with a path-move component get debug lines.
        if (entity == null || !entity.hasPathMove)
        {
            return;
        }
        
        PathMoveComponent pathMove = entity.pathMove;
        // Draws Count-1 segments joining consecutive points, so a path with 0 or 1 point draws
        // nothing; lines use the blade's own z.
        for (int i = 0; i < pathMove.Path.Count - 1; i++)
        {
            Debug.DrawLine(new Vector3(pathMove.Path[i].x, pathMove.Path[i].y,transform.position.z), new Vector3(pathMove.Path[i + 1].x, pathMove.Path[i + 1].y, transform.position.z), Color.yellow);
        }
    }

    void DrawDebugCircle(float radius)
    {
        // Returns early for an object with no parent.
        if (transform.parent == null)
        {
            return;
        }
        
        float theta_scale = 0.05f;
        int size;
        LineRenderer lineRenderer;
        // 2π/0.05 is about 125.66; the cast truncates it to 125 and the increment gives 126
        // vertices.
        float sizeValue = (2.0f * Mathf.PI) / theta_scale;
        size = (int)sizeValue;
        size++;
        GameObject lineObj = new GameObject("draw_circle");
        lineObj.transform.SetParent(this.gameObject.transform);
        lineRenderer = lineObj.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        lineRenderer.SetWidth(0.02f, 0.02f);
        lineRenderer.SetVertexCount(size);
        lineRenderer.useWorldSpace = false;
       
        Vector3 pos = Vector3.zero;
        float theta = 0f;
        for (int i = 0; i < size; i++)
        {
            theta += (2.0f * Mathf.PI * theta_scale);
            float x = radius * Mathf.Cos(theta);
            float y = radius* Mathf.Sin(theta);
            x += this.gameObject.transform.position.x;
            
            y += this.gameObject.transform.position.y;
            pos = new Vector3(x, y, 0);
            lineRenderer.SetPosition(i, pos);
        }
    }


    /// <summary>
    /// Teardown unregisters and destroys at once, with no effect or slicing.
    /// </summary>
    public void OnTeardown(GameEntity entity)
    {
        unRegister(entity);
        Destroyed();
    }

    /// <summary>
    /// Removes exactly the six listeners Link added and breaks the link. Both OnTeardown and
    /// OnDestroyed call it, so a listener added in Link must also be removed here.
    /// </summary>
    public void unRegister(GameEntity entity)
    {
        gameObject.Unlink();
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGamePositionListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        entity.RemoveCutInfoListener(this, true);
        entity.RemoveDartEffectListener(this, true);
        entity.RemoveGameColorListener(this, true);
    }

    public void OnDestroyed(GameEntity entity,DestroyType type)
    {
        unRegister(entity);
        // Only BombDestroy shows the effect and shatters the blade; any other DestroyType just
        // removes the object.
        if (type == DestroyType.BombDestroy)
        {
            GameObject aPrefab = GameBattleResource.BattleResource.GetAsset("P_DartSplitEffect") as GameObject;

            GameObject newGameObj = GameObject.Instantiate (aPrefab);
            newGameObj.transform.SetParent (gameObject.transform.parent);
            // The effect takes the blade's world x and y and the shared effect depth.
            newGameObj.transform.localPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, ZCollection.EffectZ);

            // The exploding slice runs before Destroyed. It strips DartView and NodeAutoRotate
            // from the blade and gives each piece physics and a timed removal.
            _sliceCompComponent.Slice (gameObject);
        }
        Destroyed();
    }

    public void OnCutInfo(GameEntity entity, ShapePoint[] shapePoints1, ShapePoint[] shapePoints2, Vector2 point1, Vector2 point2, bool usingFirstShape, bool firstShapeIsToTheRightOfCut)
    {
        if (_sliceCompComponent != null)
        {
            // Cuts the blade along the line from point1 to point2.
            _sliceCompComponent.Slice(point1, point2, gameObject);
        }
    }
    
    public void OnDartEffect(GameEntity entity,string EffectNodeName)
    {
        // Plays every particle system under this object whose GameObject name equals
        // EffectNodeName, children included; if no name matches, nothing plays.
        var aPs = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem ps in aPs)
        {
            if (ps.gameObject.name == EffectNodeName)
            {
                ps.Play(true);
            }
        }
    }

    public void OnColor(GameEntity entity, Color Color)
    {
      
            Sequence mySequence = DOTween.Sequence();
            // Runs on unscaled time, so the tint still plays while Time.timeScale is 0. The steps
            // take 0.5s to the new colour, hold for 1.5s, then take 0.2s back to _oldColor, 2.2s
            // in all.
            mySequence.SetUpdate(true);

            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {     
                mySequence.Append(spriteRenderer.DOColor(Color, 0.5f));
                mySequence.AppendInterval(1.5f);
                mySequence.Append(spriteRenderer.DOColor(_oldColor, 0.2f));
            }
            else
            {
                MeshRenderer component = GetComponent<MeshRenderer>();
                if (component != null)
                {
                    mySequence.Append(component.material.DOColor(Color, 0.5f));
                    mySequence.AppendInterval(1.5f);
                    mySequence.Append(component.material.DOColor(_oldColor, 0.2f));
                }
            }
        
    }
    
}
