namespace MelsaNor.AlignAll
{
    /// <summary>
    /// Alignment modes for selected annotation items; the Untangle values spread items apart along
    /// one axis.
    /// </summary>
    public enum AlignType
    {
        Left,//左对齐
        Right,//右对齐
        Up,//上对齐
        Down,//下对齐
        Center,//居中对齐
        Middle,//中心对齐
        Vertically,//垂直居中
        Horizontally,//水平居中
        UntangleVertically,   //垂直解缠
        UntangleHorizontally,   //水平解缠
    }
}
