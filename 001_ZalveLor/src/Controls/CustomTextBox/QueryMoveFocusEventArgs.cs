namespace ZalveLor.Controls.CustomTextBox
{
    /// <summary>
    /// Handler for events carrying QueryMoveFocusEventArgs, with the usual sender-and-args
    /// signature.
    /// </summary>
    public delegate void QueryMoveFocusEventHandler(object sender, QueryMoveFocusEventArgs e);
}
