namespace ZalveLor.Controls.CustomTextBox
{
    /// <summary>
    /// 当使用 SelectAll() 时指示TextBox对象（不论按钮是否独占） 
    /// </summary>
    public enum AutoSelectBehavior
    {
        /// <summary>
        /// 从不自动选定文本 - 不需鼠标或键盘操作
        /// </summary>
        Never,

        /// <summary> 
        /// 当文本框获得焦点时会自动选定文本。
        /// </summary>
        OnFocus
    }
}
