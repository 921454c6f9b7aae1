namespace BralaVik
{
    /// <summary>
    /// 参数存档
    /// </summary>
    public class ParamData
    {
    }
}
