namespace ZalveLor.Model
{
    /// <summary>
    /// 菜单项的基类，MenuItem&lt;T&gt; 的子项集合以它为元素类型。
    /// </summary>
    public class MenuItemBase
    {
    }
}
