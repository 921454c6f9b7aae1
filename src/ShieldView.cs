/*
 * Shield view with no behaviour of its own. Every override calls the matching AbstractView method
 * unchanged, so the base class does all the work.
 */
using Entitas;
using UnityEngine;

public class ShieldView : AbstractView{

	public ShieldView(){
        
	}

   public override void Link(IEntity entity, IContext context)
	{
		base.Link(entity,context);
	}

	public override void Destroyed()
	{
       base.Destroyed();
	}

   public override void OnDestroyed(GameEntity entity, DestroyType type)
	{
       base.OnDestroyed(entity,type);
	}

   public override void OnTeardown(GameEntity entity)
	{
       base.OnTeardown(entity);
	}

}
