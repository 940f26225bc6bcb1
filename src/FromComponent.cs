/// <summary>
/// Injection id of the bindings made by BindInterfaceComponent: the component on the injected
/// object's own GameObject.
/// </summary>
public static class FromComponent
{
    public const string Identifier = "FromComponent";
}
