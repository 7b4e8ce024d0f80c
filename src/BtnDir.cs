/// <summary>
/// 位移按钮方向
/// </summary>
public enum BtnDir
{
    Left,
    Rghit
}
