/*
 * Loads an asset by name for an Entitas entity within its context, with a separate call for the
 * main asset.
 */
using Entitas;

public interface IResourceService
{
    void LoadAsset(IContext context, IEntity entity, string value);
    void LoadMainAsset(IContext context, IEntity entity, string value);
}
