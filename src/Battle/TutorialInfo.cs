/*
 * Carries a tutorial's type and its string parameters, which are parsed to floats when read.
 */
using System.Collections.Generic;
using System.Globalization;

public class TutorialInfo
{
    public TutorialType type;
    private Dictionary<string, string> _params;

    public TutorialInfo(TutorialType type, Dictionary<string, string> param)
    {
        this.type = type;
        _params = param;
    }

    public float GetFloatParam(string key)
    {
        // Parses with the invariant culture; a missing key throws KeyNotFoundException.
        return float.Parse(_params[key], CultureInfo.InvariantCulture);
    }
}
