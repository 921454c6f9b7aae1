/*
 * Draws an animated line between two pod entities named by IDs in this entity's electric
 * component. Link finds both pods in the game context, builds an AnimationLine with the electric
 * material, and shows it between their positions at effect depth. Each frame Update scrolls the
 * line texture. When either pod has path movement, Update re-reads both positions and rebuilds the
 * line only if one changed. Destroy or teardown removes both listeners and destroys the object.
 */
using UnityEngine;
using BralaVik;

public class ElectricView : MonoBehaviour, IView,IGameDestroyedListener,IGameTeardownListener
{
    private GameEntity _entity; 
    private GameContext _context;

    private AnimationLine line;
   
    /// <summary>
    /// Link overwrites this with 2.0, so a value set in the inspector applies only before linking.
    /// </summary>
    public float TextureScrollSpeed = 4.0f;      // Scroll main texture based on time
    
    private Vector2 _pod1Position = Vector2.zero; 
    private Vector2 _pod2Position = Vector2.zero; 

    public void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        gameObject.Link(entity, context);
        
        GameEntity gameEntity = (GameEntity)entity;
        _entity = gameEntity;
        
        gameEntity.AddGameTeardownListener(this);
        gameEntity.AddGameDestroyedListener(this);
        
        // Kept so Update can look up the pods each frame; Update skips the lookups while it is
        // null.
        _context = (GameContext) context;
        
        TextureScrollSpeed = 2.0f;
        
        Material aMaterial = GameBattleResource.BattleResource.GetAsset("M_Electric") as Material ;

        line = new AnimationLine(aMaterial, 0.3f,null,0.2f,gameObject, false);

        // Both pods must exist and carry a position component when Link runs.
        GameEntity aPod1Entity = _context.GetEntityWithID(_entity.electric.PodComponentID1);
        GameEntity aPod2Entity = _context.GetEntityWithID(_entity.electric.PodComponentID2);

        _pod1Position = aPod1Entity.position.Position;
        _pod2Position = aPod2Entity.position.Position;
        
        SetPosition();
    }

    void SetPosition()
    {
        Vector3[] vertices = new Vector3[2];
        
        // The Vector2 becomes a Vector3, then z is replaced so both ends lie at effect depth.
        vertices[0] = _pod1Position;
        vertices[0].z = ZCollection.EffectZ;
        vertices[1] = _pod2Position;
        vertices[1].z = ZCollection.EffectZ;
            
        line.Show(vertices);

    }

    void Update() 
    {  
        float offset = Time.deltaTime * TextureScrollSpeed;
        // Shifts the texture left by TextureScrollSpeed per second, e.g. at 2.0 and 60 fps about
        // 0.033 per frame; this happens even before the context check.
        line.WhiteMaterial.mainTextureOffset -= new Vector2(offset, 0);

        if (_context == null)
        {
            return;
        }
        
        GameEntity aPod1Entity = _context.GetEntityWithID(_entity.electric.PodComponentID1);
        GameEntity aPod2Entity = _context.GetEntityWithID(_entity.electric.PodComponentID2);

        // Pods without path movement are treated as fixed, so their positions are not compared.
        if (aPod1Entity.hasPathMove || aPod2Entity.hasPathMove)
        {
            // Rebuilds only on a change, so Show is not called every frame.
            if (_pod1Position != aPod1Entity.position.Position || _pod2Position != aPod2Entity.position.Position)
            {
               _pod1Position = aPod1Entity.position.Position;
               _pod2Position = aPod2Entity.position.Position;
                
               SetPosition(); 
            }
        }
    }

    protected void Destroyed()
    {
        gameObject.Unlink();
        Destroy(this.gameObject);
    }

    public void OnTeardown(GameEntity entity)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }

    public void OnDestroyed(GameEntity entity, DestroyType type)
    {
        entity.RemoveGameDestroyedListener(this, true);
        entity.RemoveGameTeardownListener(this, true);
        Destroyed();
    }
}
