namespace YAHomeWindows.Model
{
    /// <summary>
    /// 写真選択方式の種別
    /// </summary>
    internal enum SelectType
    {
        /// <summary>半自動</summary>
        SemiAuto = 0,
        /// <summary>手動</summary>
        Manual = 1
    }
}
