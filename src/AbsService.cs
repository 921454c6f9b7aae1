/*
 * Base for services torn down by Destroy and told of battle state changes.
 */
using Entitas;


public abstract class AbsService 
{
    public abstract void Destroy();

    public virtual void OnStateInfo(BattleState State)
    {

    }
}
