/*
 * Holds an Action<object> that UI-opening calls receive as a success callback; null is stored as
 * given.
 */
using System;

namespace BralaVik
{
    public class OpenUISuccessCallback
    {
        public Action<object> openUIComplete { get; private set; }

        public OpenUISuccessCallback(Action<object> openUICallback)
        {
            openUIComplete = openUICallback;
        }
    }
}
