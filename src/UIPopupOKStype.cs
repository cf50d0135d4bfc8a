/// <summary>
/// Button set of the notice popup.
/// </summary>
public enum UIPopupOKStype
{
    OKOnly,
    OKCancel,
}
