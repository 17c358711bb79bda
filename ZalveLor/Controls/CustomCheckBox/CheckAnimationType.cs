namespace ZalveLor.Controls.CustomCheckBox
{
    /// <summary>
    /// checkbox动画类型
    /// </summary>
    public enum CheckAnimationType
    {
        /// <summary>
        /// 选中
        /// </summary>
        IsChecked = 0,

        /// <summary>
        /// 取消选中
        /// </summary>
        UnChecked,

        /// <summary>
        /// 不显示动画 - 选中
        /// </summary>
        NoAnimationChecked,

        /// <summary>
        /// 不显示动画 -取消
        /// </summary>
        NoAnimationUnChecked,
    }
}
