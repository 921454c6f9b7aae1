/*
 * Builds a white line and an optional red line as LineRenderer children of a given parent, drawn
 * in the parent's local space, and shows or hides them together. The constructor copies the
 * materials, sets up both renderers the same way and starts hidden. Show accepts shape points or
 * raw positions and writes the same positions into both lines, and IsActive reports the latest
 * Show or Hide.
 */
using FlyMyCppForUnity;
using UnityEngine;
using Vectrosity;
using iSlash;

public class AnimationLine
{
    private GameObject _redLine;
    private GameObject _whiteLine;

    public Material RedMaterial;
    public Material WhiteMaterial;

    private bool _isActive = false;

    public AnimationLine(Material white, float whiteWitdh, Material red, float redWith, GameObject parent, bool isLoop = true)
    {
        // Instantiate gives this line its own material copy, so changing it does not alter the
        // shared asset.
        WhiteMaterial = Object.Instantiate(white);
        // The red line exists only when a red material is passed, and every later use of _redLine
        // checks for it.
        if (red)
        {
            RedMaterial = Object.Instantiate(red);
        }


        _whiteLine = new GameObject("whitLine");
        var whiteRender = _whiteLine.AddComponent<LineRenderer>();
        whiteRender.useWorldSpace = false;
        whiteRender.endWidth = whiteRender.startWidth = whiteWitdh;
        whiteRender.material = WhiteMaterial;
        whiteRender.receiveShadows = false;
        whiteRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // With isLoop the renderer also joins the last point back to the first, closing the
        // outline.
        whiteRender.loop = isLoop;
        _whiteLine.transform.parent = parent.transform;
        _whiteLine.transform.localPosition = Vector3.zero;
        _whiteLine.transform.localEulerAngles = Vector3.zero;
        _whiteLine.transform.localScale = new Vector3(1, 1, 1);

        if (RedMaterial)
        {
            _redLine = new GameObject("redLine");
            var redRender = _redLine.AddComponent<LineRenderer>();
            redRender.material = RedMaterial;
            redRender.useWorldSpace = false;
            redRender.receiveShadows = false;
            redRender.endWidth = redRender.startWidth = redWith;
            redRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            redRender.loop = isLoop;
            _redLine.transform.parent = parent.transform;
            _redLine.transform.localPosition = Vector3.zero;
            _redLine.transform.localEulerAngles = Vector3.zero;
            _redLine.transform.localScale = new Vector3(1, 1, 1);
        }

        // Both lines stay inactive until Show is called.
        Hide();
    }

    public void SetParent(Transform parent)
    {
    }

    public void Init(Vector3[] vectorlines)
    {
    }

    public void Show(ShapePoint[] shapePoint)
    {
        // Each shape point becomes one vertex at ZCollection.EffectZ depth, and the line keeps the
        // shape's point order.
        Vector3[] vectorlines = new Vector3[shapePoint.Length];
        for(int i =0 ; i< shapePoint.Length; i++)
        {
            vectorlines[i] = new Vector3(shapePoint[i%shapePoint.Length].x, shapePoint[i%shapePoint.Length].y, ZCollection.EffectZ);            
        }
        Show(vectorlines);
    }

    /// <summary>
    /// True when the angle at v2 between the directions to v1 and v3 is under 90 degrees; v1=(1,0),
    /// v2=origin, v3=(1,1) gives 45, so true.
    /// </summary>
    private bool IsAcuteAngle(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        var angle = Vector3.Angle(v3 - v2, v1 - v2);
        return angle < 90;
    }

    public void Show(Vector3[] points)
    {
        _isActive = true;
        _whiteLine.SetActive(true);
        var lineRender = _whiteLine.GetComponent<LineRenderer>();
        // positionCount is set first so the renderer holds exactly points.Length vertices before
        // they are written.
        lineRender.positionCount = points.Length;
        lineRender.SetPositions(points);
        if (_redLine)
        {
            _redLine.SetActive(true);
            var redLineRender = _redLine.GetComponent<LineRenderer>();
            redLineRender.positionCount = points.Length;
            redLineRender.SetPositions(points);
        }
    }

    public void Hide()
    {
        _isActive = false;
        _whiteLine.SetActive(false);
        if (_redLine)
        {
            _redLine.SetActive(false);
        }
    }

    public bool IsActive()
    {
        return _isActive;
    }
}
