namespace CourierPlatform.Settings.Migrations
{
    /// <summary>
    /// Версии схемы базы данных.
    /// </summary>
    public enum SchemeVersion
    {
        /// <summary>
        /// 0
        /// </summary>
        V0 = 0,

        /// <summary>
        /// 1
        /// </summary>
        V1,

        /// <summary>
        /// 2
        /// </summary>
        V2,

        /// <summary>
        /// 3
        /// </summary>
        V3,

        /// <summary>
        /// 4
        /// </summary>
        V4
    }
}
