/// <summary>
/// Base of the controls that talk to the Android side; each has one shared instance.
/// </summary>
public class ControlsBase<T> : Util.Singleton<T> where T : new()
{
}
