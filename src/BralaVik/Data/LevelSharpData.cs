namespace BralaVik
{
    /// <summary>
    /// 关卡形状数据；布局本身在关卡 XML 里，这里只用到关卡 id。
    /// </summary>
    public class LevelSharpData
    {
        public int Id { get; private set; }

        public LevelSharpData(int id, int shapeId, string name, string map, levelDartData[] darts)
        {
            Id = id;
        }
    }
}
