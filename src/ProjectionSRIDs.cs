namespace ValraRa.Data.Providers
{
    /// <summary>
    /// 投影坐标系统
    /// </summary>
    public static class ProjectionSRIDs
    {
        /// <summary>
        /// 兰伯特
        /// </summary>
        public static readonly int Lambert = 1001;

        /// <summary>
        /// 墨卡托
        /// </summary>
        public static readonly int Mercator = 1002;

        /// <summary>
        /// 北极坐标系
        /// </summary>
        public static readonly int NorthernHemisphere = 1003;

        /// <summary>
        /// 南极坐标系
        /// </summary>
        public static readonly int SouthernHemisphere = 1004;


        /// <summary>
        /// 等经纬度坐标系
        /// </summary>
        public static readonly int EqualLatLon = 1005;

        /// <summary>
        /// 200公里气象数据专用的坐标系统
        /// </summary>
        public static readonly int Orthogonal = 1006;
    }
}
