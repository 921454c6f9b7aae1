/*
 * Power blade view whose behaviour comes entirely from AbstractView.
 */
using iSlash;
using UnityEngine;

public class PowerBladeView : AbstractView {
    public PowerBladeView():base()
    {
    }
}
