/*
 * Keeps each dragon child dart trailing its mother at its Distance. Beyond it, the child's
 * velocity is steered toward the mother and rescaled to the mother's speed. Closer than that it is
 * slowed, and a child still beyond Distance is pulled back onto it.
 */
using Entitas;
using UnityEngine;

public class DartDragonChildMoveSystem : IExecuteSystem
{
    private GameContext _context;
    private ILogService _logService;
    private ITimeService _timeService;

    public DartDragonChildMoveSystem(GameContext context, ITimeService timeService)
    {
        _context = context;
        _timeService = timeService;
    }

    public void Execute()
    {
        var items = _context.GetEntities(GameMatcher.DartDragonChild);
        foreach (var item in items)
        {
            var mother = _context.GetEntityWithID(item.dartDragonChild.MotherComponentID);
            Vector2 c = item.position.Position;//child position
            Vector2 v = item.velocity.Value;//child velocity
            float d = item.dartDragonChild.Distance;//距离
            Vector2 m = mother.position.Position;//mother position
            float curD = Vector3.Distance(m, c);
            if (curD >= d)
            {
                Vector2 mc = m - c;
                // mcProV is v projected onto the child-to-mother direction. A negative dot means v
                // points away from the mother, and that component is removed.
                Vector2 mcProV = mc * Vector3.Dot(mc, v) / Vector3.SqrMagnitude(mc);
                if (Vector3.Dot(mcProV, mc) < 0)
                    v = v - mcProV;

                v *= 0.95f;
                // The factor grows with overshoot and is capped at 2. For example, d=1 and
                // curD=1.5 gives 1.5.
                float speedFactor = Mathf.Min(1.0f + ((curD - d) / d), 2f);
                var newV = (v + (m - c) * speedFactor);
                // Only the direction of newV is kept, and its length is set to the mother's speed.
                item.velocity.Value = newV / Vector3.Magnitude(newV) * Vector3.Magnitude(mother.velocity.Value);
            }
            else if (curD < d * 0.5f)
            {
                // Within half the distance the child slows by 10% per frame, and otherwise by 5%.
                item.velocity.Value *= 0.9f;
            }
            else
            {
                item.velocity.Value *= 0.95f;
            }

            curD = Vector3.Distance(m, c);
            if (curD > d)
            {
                // Snaps the follower toward the mother, back to distance d, when it is beyond it.
                item.position.Position += (m - c).normalized * (curD - d);
            }
        }
    }
}
