/*
 * Keeps three pools of line effects under a GameInfoView: dotted warning lines, slash flashes and
 * power-slash flashes. Init must run first; it stores the material, parent and depth, and creates
 * two inactive entries in each pool. Each Show method takes the first inactive entry and activates
 * it, or creates and adds a new one when all are busy. Pools grow but never shrink. A flash line
 * returns itself to its pool when its shrink animation ends.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using BralaVik;

public class LineCompView {
    public GameInfoView ViewContaier;
    public Material DotLineMaterial;

    /// <summary>
    /// In each list, inactive entries are free and active ones are in use.
    /// </summary>
    public List<DotLine> Lines = new List<DotLine>();
    public List<FlashLine> FlashLines = new List<FlashLine>();
    public List<FlashLine> PowerFlashLines = new List<FlashLine>();
    Transform _lineParent;
    public float ZValue;

    public LineCompView() {}
    
    public void Init (Material material, GameInfoView parent, float z)
    {
        DotLineMaterial = material;
        ViewContaier = parent;
        // Every line created later is parented under this transform.
        _lineParent = ViewContaier.gameObject.transform;
        ZValue = z;

        // Two of each kind are created up front and hidden until needed.
        for (int i = 0 ; i < 2 ; i++)
        {
            DotLine aLine = CreateDotline ();
            aLine.gameObject.SetActive (false);
            Lines.Add (aLine);
        }

        for (int i = 0 ; i < 2 ; i++)
        {
            FlashLine aLine = CreateFlashLine ();
            aLine.gameObject.SetActive (false);
            FlashLines.Add (aLine);
        }
        
        for (int i = 0 ; i < 2 ; i++)
        {
            FlashLine aLine = CreatePowerFlashLine ();
            aLine.gameObject.SetActive (false);
            PowerFlashLines.Add (aLine);
        }
    }
    
    public void ShowDotLine(Vector2 point1, Vector2 point2)
    {
        DotLine aLine = GetDotline ();
        aLine.Warning (point1, point2);
    }

    public void ShowSlashLine(Vector2 point1, Vector2 point2)
    {
        FlashLine aLine = GetSlashLine ();
        aLine.Show (point1, point2);
    }
    
    public void ShowPowerLine(Vector2 point1, Vector2 point2)
    {
        FlashLine aLine = GetPowerSlashLine ();
        aLine.Show (point1, point2);
    }

    DotLine GetDotline()
    {
        // Linear scan where the first inactive line wins. If both starting lines are active, a
        // third is created and kept in Lines for later reuse.
        foreach (var line in Lines)
        {
            var aGameObj = line.gameObject;
            if (!aGameObj.activeSelf)
            {
                // Activating before returning keeps a second call in the same frame from getting
                // the same line.
                aGameObj.SetActive (true);
                return line;
            }
        }
        DotLine aLine = CreateDotline ();
        Lines.Add (aLine);
        return aLine;
    }
    
    DotLine CreateDotline()
    {
        // Uses the depth and material stored by Init, so it depends on Init having run.
        DotLine aLine = new DotLine(ZValue, DotLineMaterial);
        
        GameObject newGameObj = aLine.gameObject;
        newGameObj.name = "Dashline";
        
        newGameObj.transform.SetParent (_lineParent);
        return aLine;
    }

    FlashLine GetSlashLine()
    {
        foreach (var line in FlashLines)
        {
            var aGameObj = line.gameObject;
            if (!aGameObj.activeSelf)
            {
                aGameObj.SetActive (true);
                return line;
            }
        }
        FlashLine aLine = CreateFlashLine ();
        FlashLines.Add (aLine);
        return aLine;
    }

    FlashLine CreateFlashLine()
    {
        // The prefab must carry a FlashLine component, because the GetComponent result is returned
        // as is.
        GameObject aPrefab = GameBattleResource.BattleResource.GetAsset("P_SlashRay") as GameObject ;

        
        GameObject slashRayObject = GameObject.Instantiate (aPrefab);
        slashRayObject.name = "Slash-Ray ";
        // Setting transform.parent directly keeps the instance's world position.
        slashRayObject.transform.parent = _lineParent;

        return slashRayObject.GetComponent<FlashLine> ();
    }
    
    FlashLine GetPowerSlashLine()
    {
        foreach (var line in PowerFlashLines)
        {
            var aGameObj = line.gameObject;
            if (!aGameObj.activeSelf)
            {
                aGameObj.SetActive (true);
                return line;
            }
        }
        FlashLine aLine = CreatePowerFlashLine ();
        PowerFlashLines.Add (aLine);
        return aLine;
    }
    
    FlashLine CreatePowerFlashLine()
    {
        // Same as CreateFlashLine, but with the fire prefab; the result goes to the power pool.
        GameObject aPrefab = GameBattleResource.BattleResource.GetAsset("P_SlashRay_Fire") as GameObject;
        
        GameObject slashRayObject = GameObject.Instantiate (aPrefab);
        slashRayObject.name = "Slash-Ray_Power ";
        slashRayObject.transform.parent = _lineParent;
        
        return slashRayObject.GetComponent<FlashLine> ();
    }
}
