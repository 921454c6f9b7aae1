/*
 * Base for tutorial overlay views bound to a game entity. Link stores the entity, registers the
 * view as the entity's tutorial notify listener, finds the main camera and hides the message;
 * OnDestroyed and OnTeardown unregister it again before the base handling. Subclasses react to
 * tutorial operations in OnTutorialNotify and call SetText to show a localized message pinned to
 * the left or right edge of the camera view.
 */
using UnityEngine;

public abstract class ABSTutorialView : AbstractView, ITutorialNotifyListener
{
    protected GameEntity _entity;

    public TextMesh TextMessage;


    private Camera _Camera;

    #region ITutorialNotifyListener API 

    public abstract void OnTutorialNotify(GameEntity entity, TutorialOperation Operation, object param);

    #endregion

    #region AbstractView 

    /// <summary>
    /// An object tagged MainCamera must exist and the entity must be a GameEntity, since both are
    /// used without checks.
    /// </summary>
    public override void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        base.Link(entity, context);

        _Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        _entity = (GameEntity)entity;
        _entity.AddTutorialNotifyListener(this);
        TextMessage.gameObject.SetActive(false);
    }

    public override void OnDestroyed(GameEntity entity, DestroyType type)
    {
        entity.RemoveTutorialNotifyListener(this);
        base.OnDestroyed(entity, type);
    }

    #endregion

    public void SetText(string text, bool isRight, Vector2 offset)
    {
        SetText(text, isRight, offset, Color.white);
    }

    /// <summary>
    /// The text's x starts at the chosen camera edge and its y at 0, then the offset is added; e.g.
    /// a right edge at 4 with offset (-0.5, 1) gives (3.5, 1).
    /// </summary>
    public void SetText(string text, bool isRight, Vector2 offset, Color color)
    {
        TextMessage.gameObject.SetActive(true);
        TextMessage.text = Services.Singleton.GameService.GetLanguage(text);
        TextMessage.alignment = isRight ? TextAlignment.Right : TextAlignment.Left;
        TextMessage.anchor = isRight ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
        float _x = isRight ? GetCameraRightX() : GetCameraLeftX();
        TextMessage.transform.localPosition = new Vector2(_x, 0) + offset;
        TextMessage.color = color;
    }

    public override void OnTeardown(GameEntity entity)
    {
        entity.RemoveTutorialNotifyListener(this);
        base.OnTeardown(entity);
    }



    /// <summary>
    /// Camera left edge in world x, taken on the top screen row at the near clip plane, minus this
    /// view's world x; e.g. edge -5 and view at 1 give -6.
    /// </summary>
    private float GetCameraLeftX()
    {
        return _Camera.ScreenToWorldPoint(new Vector3(0, _Camera.pixelHeight, _Camera.nearClipPlane)).x - transform.position.x;
    }

    private float GetCameraRightX()
    {
        Debug.Log(_Camera.ScreenToWorldPoint(new Vector3(1, _Camera.pixelHeight, _Camera.nearClipPlane)).x + " - " +  transform.position.x);
        return _Camera.ScreenToWorldPoint(new Vector3(_Camera.pixelWidth, _Camera.pixelHeight, _Camera.nearClipPlane)).x - transform.position.x;
    }
}
