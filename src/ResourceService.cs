/*
 * Instantiates view prefabs for entities and links them. The constructor caches the controller's
 * parent transform and its shape, obstacle, edge and dart containers; LoadAsset always spawns
 * under the parent, while LoadMainAsset picks a container from the entity's components. In both,
 * an exception while instantiating or linking is logged with the asset key and rethrown to the
 * caller.
 */
using System;
using Entitas;
using UnityEngine;
using BralaVik.GameBattleResource;

public class ResourceService : IResourceService
{
    private Transform _parent;
    private Transform _mainContaier;
    private Transform _obstacleInShape;
    private Transform _edgeInShape;
    private Transform _dartInShape;

    /// <summary>
    /// Containers are read once here, so they must be set on the controller before the service is
    /// built.
    /// </summary>
    public ResourceService(GameController controller)
    {
        _parent = controller.gameObject.transform.parent;
        _mainContaier = controller.ShapeContainer;
        _obstacleInShape = controller.ObstacleInShape;
        _edgeInShape = controller.EdgeInShape;
        _dartInShape = controller.DartInShape;
    }

    public void LoadAsset(IContext context, IEntity entity, string value)
    {
        UnityEngine.Object asset = BattleResource.GetAsset(value);
        try
        {
            // The prefab's root must have an IView component; otherwise the Link call throws,
            // which is logged and rethrown.
            IView _view = ((GameObject)GameObject.Instantiate(asset, _parent)).GetComponent<IView>();
            _view.Link(entity, context);
        }
        catch (Exception)
        {
            GameFramework.Log.Error("load falied asset : {0}", value);
            throw;
        }
    }

    public void LoadMainAsset(IContext context, IEntity entity, string value)
    {
        UnityEngine.Object asset = BattleResource.GetAsset(value);
        // The explicit cast gives null only for a null entity; an entity of another type throws
        // here, outside the try.
        GameEntity mEntity = (GameEntity)entity;

        if (mEntity == null)
        {
            GameFramework.Log.Error("load falied asset : {0}", value);
            return;
        }

        try
        {
            IView _view;
            // Checks run in order and the first match wins: main info beats any obstacle or dart
            // data, and an edge obstacle goes to the edge container even when it is also bound.
            if (mEntity.isMainInfo)
            {
                _view = ((GameObject)GameObject.Instantiate(asset, _mainContaier)).GetComponent<IView>();
            }
            else if (mEntity.hasObstacleInfo && mEntity.obstacleInfo.Info.Type == ObstacleType.Edge)
            {
                _view = ((GameObject)GameObject.Instantiate(asset, _edgeInShape)).GetComponent<IView>();
            }
            else if (mEntity.hasObstacleInfo && mEntity.obstacleInfo.Info.Bind)
            {
                _view = ((GameObject)GameObject.Instantiate(asset, _obstacleInShape)).GetComponent<IView>();
            }
            else if (mEntity.hasDartInfo)
            {
                _view = ((GameObject)GameObject.Instantiate(asset, _dartInShape)).GetComponent<IView>();
            }
            else
            {
                // Anything else goes under the controller's parent, as in LoadAsset.
                _view = ((GameObject)GameObject.Instantiate(asset, _parent)).GetComponent<IView>();
            }

            _view.Link(entity, context);
        }
        catch (Exception)
        {
            GameFramework.Log.Error("load falied asset : {0}", value);
            throw;
        }
    }
}
