using ZalveLor.Controls.CustomButton;

namespace ZalveLor.Controls
{
    /// <summary>
    /// 图文按钮，冷却方式同 SimpleImageButton。
    /// </summary>
    public class ImageTextButton : SimpleImageButton
    {
    }
}
