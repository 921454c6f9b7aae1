/*
 * Draws a two-point Vectrosity warning line at a fixed z and flashes it. Warning sets the
 * endpoints slightly inset from each end, redraws the line in 3D, then blinks the material alpha
 * eight times before deactivating the line's object.
 */
using System.Collections.Generic;
using static BralaVik.Logic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;

public class DotLine
{
    private VectorLine _line;
    private GameObject _gameObject;
    private Material _material;
    private float _zvalue;
    private List<Vector3> _linePoints = new List<Vector3>(2);

    public DotLine(float z, Material lineMaterial)
    {
        _zvalue = z;
        // Line width scales with screen width: a 1500-pixel-wide screen gives a width of 10.
        _line = new VectorLine("WarningLine", _linePoints, Screen.width / 150.0f, LineType.Continuous);
        _line.material = lineMaterial;
        _line.layer = LayerMask.NameToLayer("Default");
        _line.textureScale = 1;
        _gameObject = _line.rectTransform.gameObject;
    }

    public GameObject gameObject
    {
        get
        {
            return _gameObject;
        }
    }

    public void Warning(Vector2 point1, Vector2 point2)
    {
        // Each end is pulled 0.075 units toward the other along the segment, so the line stops
        // just short of both points.
        var dir = (point2 - point1).normalized * 0.075f;
        _linePoints[0] = new Vector3(point1.x + dir.x, point1.y + dir.y, _zvalue);
        _linePoints[1] = new Vector3(point2.x - dir.x, point2.y - dir.y, _zvalue);
        _line.Draw3D();

        if (_material == null)
        {
            // Renderer.material returns this renderer's own instance; it is fetched on the first
            // call and cached, so the tween affects only this line.
            _material = _gameObject.GetComponent<Renderer>().material;
        }
        PlayWarningAnimation();
    }


    /// <summary>
    /// Each loop shows the line for 0.05s, then hides it for 0.05s; eight loops last about 0.8s,
    /// and onComplete then deactivates the object.
    /// </summary>
    private void PlayWarningAnimation()
    {
        _material.DOColor(new Color(1, 1, 1, 0), 0);
        Sequence mainSequence = DOTween.Sequence();
        mainSequence.Append(_material.DOColor(new Color(1, 1, 1, 1), 0));
        mainSequence.AppendInterval(0.05f);
        mainSequence.Append(_material.DOColor(new Color(1, 1, 1, 0), 0));
        mainSequence.AppendInterval(0.05f);
        mainSequence.onComplete = OnAnimationDidFinish;
        mainSequence.SetLoops(8);
        mainSequence.Play();
    }
    private void OnAnimationDidFinish()
    {
        _gameObject.SetActive(false);
    }

    
}
